public class ApocalypseDataManager
{
    /// <summary>
    /// One apocalypse: its place in the list and its share data.
    /// </summary>
    public class ApocalypseData
    {
        public SocialShareData LoadedShareData;
        public int Index;
    }
}
