// Stand-in for the GetSocial social invite service: it sends nothing; an invite is printed and
// its picture kept as a PNG file so a share can be looked at.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GetSocialSdk.Core
{
    public class GetSocial
    {
        private static GetSocial s_instance;
        private readonly List<string> m_plugins = new List<string>();
        private int m_sent;

        public static GetSocial Instance
        {
            get { return s_instance ?? (s_instance = new GetSocial()); }
        }

        /// <summary>The providers set up on this device, a setting the host fills.</summary>
        public static readonly List<string> DeviceProviders = new List<string>();

        public void Init(Action onSuccess, Action onFailure)
        {
            onSuccess();
        }

        public void RegisterPlugin(string providerId, FacebookInvitePlugin plugin)
        {
            if (!m_plugins.Contains(providerId))
            {
                m_plugins.Add(providerId);
            }
        }

        public string[] GetSupportedInviteProviders()
        {
            return DeviceProviders.Concat(m_plugins).Distinct().ToArray();
        }

        public void InviteFriendsUsingProvider(string provider, string subject, string text, byte[] image)
        {
            string file = null;
            if (image != null)
            {
                file = Path.Combine(Path.GetTempPath(), string.Format("getsocial-invite-{0}-{1}.png", Environment.ProcessId, ++m_sent));
                File.WriteAllBytes(file, image);
            }
            Console.WriteLine("GetSocial invite via {0}: \"{1}\" \"{2}\" picture: {3}", provider, subject, text, file ?? "none");
        }
    }

    /// <summary>The SDK's sample Facebook invite plugin.</summary>
    public class FacebookInvitePlugin
    {
    }
}

namespace GetSocialSdk.Ui
{
    internal static class Namespace
    {
    }
}
