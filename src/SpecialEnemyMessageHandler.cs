/// <summary>
/// This is the PCubed message service which will make request for data relevant to the Guest Monster
/// and parse that info into local payload.
/// </summary>
public class SpecialEnemyMessageHandler : UnityEngine.MonoBehaviour
{
    // Payload keys
    private const string payloadDataURLKey = "SpecialEnemy_URL";
    /// <summary>
    /// Keys under which the last payload description and expiry are kept so a restart can reload
    /// the bundle.
    /// </summary>
    private const string payloadDataCRCKey = "SpecialEnemy_CRC";
    private const string payloadDataVersionKey = "SpecialEnemy_VERSION";
    private const string payloadExpireKey = "SpecialEnemy_EXPIRE";

    // world frequency
    private const string payloadRespawnTimer = "SpecialEnemy_SpawnFrequency";

    // Payload
    private static UnityEngine.WWW payload;
    private UnityEngine.Coroutine downloadRoutine;

    // Download data parse 
    private System.Collections.Generic.Dictionary<string, MelriLor.Core.Storage.Value> payloadData;
    private string url;
    private uint crc;
    private int ver;
    private long expire;

    public System.Action<UnityEngine.GameObject[]> onPayloadLoaded;

    private bool isDownloading = false;

    /// <summary>
    /// Local payload is loaded only after the game controller reports ready.
    /// </summary>
    private System.Collections.IEnumerator Start()
    {
        //  We wait until the ClickerGameController is ready to go
        //  That's the initial download of the mission
        yield return new UnityEngine.WaitUntil(() => ClickerGameController.Instance != null && ClickerGameController.Instance.GoodToGo);

        LoadPayloadDataFromLocal();
    }

    // Called from resource update.
    public void ProcessAssetBundle(MelriLor.PCubed.Services.RemoteConfigResource resource)
    {
        // Description fields change only when the URL is new or none has been set.
        if (url == null || url != resource.PayloadDescription.URL)
        {
            url = resource.PayloadDescription.URL;
            crc = resource.PayloadDescription.CRC;
            ver = resource.PayloadDescription.Version;
        }

        UnityEngine.GameObject[] prefabs = resource.Payload.assetBundle.LoadAllAssets<UnityEngine.GameObject>();
        System.Collections.Generic.List<UnityEngine.GameObject> enemies = new System.Collections.Generic.List<UnityEngine.GameObject>();

        foreach (UnityEngine.GameObject prefab in prefabs)
        {
            enemies.Add(prefab);
        }

        FairieManager.Instance.SetSpecialPresent(enemies);
        // Unload(false) frees the bundle while keeping the loaded prefabs alive for FairieManager.
        resource.Payload.assetBundle.Unload(false);

        SavePayloadData();
    }

    public System.Collections.IEnumerator ProcessMessage(MelriLor.PCubed.Services.Message message)
    {
        expire = message.ExpiryTime;

        // load world and threshold settings
        object val;
        if (message.Data.TryGetValue("frequency_timer", out val))
        {
            // The stored frequency is in minutes; times 60 gives seconds, so 3 becomes 180.
            double frequency = System.Convert.ToDouble(val);
            MelriLor.Core.Storage.KeyValueStorage.SetValue(payloadRespawnTimer, (MelriLor.Core.Storage.Value)frequency);
            FairieManager.Instance.SpecialEnemySpawnFrequency = frequency * 60;
        }

        // Yielding a bool only waits one frame; it does not wait for the download to end.
        yield return !isDownloading;  // wait til download is done
        
        LoadPayloadDataFromLocal(); // reload data here so that the correct info is stored to disk, as the download may have overwritten it

        SavePayloadData();        
    }
    
    /// <summary>
    /// Call this after assigning respawn timer
    /// </summary>
    private void SavePayloadData()
    {
        MelriLor.Core.Storage.KeyValueStorage.SetValue(payloadDataURLKey, (MelriLor.Core.Storage.Value)(url == null ? string.Empty : url));
        MelriLor.Core.Storage.KeyValueStorage.SetValue(payloadDataCRCKey, (MelriLor.Core.Storage.Value)crc);
        MelriLor.Core.Storage.KeyValueStorage.SetValue(payloadDataVersionKey, (MelriLor.Core.Storage.Value)ver);
        MelriLor.Core.Storage.KeyValueStorage.SetValue(payloadExpireKey, (MelriLor.Core.Storage.Value)expire);
        MelriLor.Core.Storage.KeyValueStorage.Flush();
    }
    
    private void LoadPayloadDataFromLocal()
    {
        // Expiry is milliseconds since the Unix epoch in UTC; 0 means no event, so nothing is
        // loaded.
        long expireTime = (long)MelriLor.Core.Storage.KeyValueStorage.GetValue(payloadExpireKey, (MelriLor.Core.Storage.Value)0);
        System.DateTime expireDateTime = new System.DateTime(1970, 01, 01, 0, 0, 0, System.DateTimeKind.Utc).AddMilliseconds(expireTime);
        bool expired = expireDateTime <= System.DateTime.UtcNow;

        // If the event has been set, reads the payload data from local shared preferences
        if (!expired && expireTime != 0)
        {
            url = (string)MelriLor.Core.Storage.KeyValueStorage.GetValue(payloadDataURLKey, (MelriLor.Core.Storage.Value)string.Empty);
            crc = (uint)MelriLor.Core.Storage.KeyValueStorage.GetValue(payloadDataCRCKey, (MelriLor.Core.Storage.Value)0);
            ver = (int)MelriLor.Core.Storage.KeyValueStorage.GetValue(payloadDataVersionKey, (MelriLor.Core.Storage.Value)string.Empty);

            // set up spawn parameters from config
            double frequency = (double)MelriLor.Core.Storage.KeyValueStorage.GetValue(payloadRespawnTimer, (MelriLor.Core.Storage.Value)3);
            FairieManager.Instance.SpecialEnemySpawnFrequency = frequency * 60;

            // download payload if the url is valid
            if (!string.IsNullOrEmpty(url))
            {
                isDownloading = true;

                // previous payload is still downloading. Stop current progress to eventually renew the payload to a new one
                if (payload != null)
                {
                    StopCoroutine(downloadRoutine);
                    payload.Dispose();
                    payload = null;
                }
                // Version and CRC key the cache, so the same URL and version loads from disk
                // rather than the network.
                payload = UnityEngine.WWW.LoadFromCacheOrDownload(url, ver, crc);
                downloadRoutine = StartCoroutine(DownloadPayload());
            }
        }
    }

    /// <summary>
    /// Coroutine for downloading asset bundle.
    /// </summary>
    /// <returns></returns>
    private System.Collections.IEnumerator DownloadPayload()
    {
        // Wait for download
        yield return payload;

        // Only a finished, error-free download hands prefabs to FairieManager; failures are just
        // logged.
        if (payload.isDone && string.IsNullOrEmpty(payload.error))
        {
            UnityEngine.GameObject[] prefabs = payload.assetBundle.LoadAllAssets<UnityEngine.GameObject>();
            System.Collections.Generic.List<UnityEngine.GameObject> enemies = new System.Collections.Generic.List<UnityEngine.GameObject>();

            foreach (UnityEngine.GameObject prefab in prefabs)
            {
                enemies.Add(prefab);
            }
            
            FairieManager.Instance.SetSpecialPresent(enemies);
            payload.assetBundle.Unload(false);
        }
        else
        {
            MelriLor.Core.Log.Debug("Failed to download special enemy payload: " + payload.error);
        }

        payload.Dispose();
        isDownloading = false;
    }
    
    public  void RemoveSpecialEnemyContent()
    {
        // Null clears the special enemies from the spawn pool.
        FairieManager.Instance.SetSpecialPresent(null);
    }
}
