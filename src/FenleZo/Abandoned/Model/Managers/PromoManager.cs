/*
 * Shows up to three remotely configured promotional images (a front screen, a one-time promo and
 * an end screen), each linking to a store page. A YAML config is cached in local storage; on start
 * a cached copy is applied at once and refreshed two minutes later, otherwise it is downloaded
 * immediately. LoadConfig fills image names and per-platform URLs, then LoadResources fetches the
 * three textures one after another through a shared StorageFileImage and raises OnReady once. The
 * Show methods display an image only when loading has finished and its name, texture and URL are
 * all present.
 */
using FenleZo.Abandoned.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using YamlDotNet.Serialization;
namespace FenleZo.Abandoned.Model.Managers
{
    public class PromoManager : Singleton<PromoManager>
    {
        const string PROMO_URL = "https://promo.example/app-promotion/through-abandoned/";

        /// <summary>
        /// The config and the images share one base URL: LoadImage appends each image name to
        /// PROMO_URL.
        /// </summary>
        private string PromoConfigUrl { get { return PROMO_URL + "config.yaml"; } }

        private StorageValueString storagePromoConfig;
        private StorageValueString storagePromoClicked;
        /// <summary>
        /// Kept only in memory, so the promo can be offered at most once per app run, whatever the
        /// outcome of that attempt.
        /// </summary>
        private bool promoShown = false;

        /// <summary>
        /// Reset to false at the start of every LoadResources run, so no screen is shown while its
        /// texture may be half replaced.
        /// </summary>
        private bool isLoaded = false;
        public bool IsLoaded
        { get { return isLoaded; } }

        [Header("Config")]
        public string frontImageName;
        public string promoImageName;
        public string endImageName;
        public string frontAppstoreUrl;
        public string frontGoogleplayUrl;
        public string promoAppstoreUrl;
        public string promoGoogleplayUrl;
        public string endAppstoreUrl;
        public string endGoogleplayUrl;



        /// <summary>
        /// Store links picked for the running platform by LoadConfig; on platforms other than
        /// iPhone, the Windows editor and Android it leaves these unchanged.
        /// </summary>
        public string frontUrl;
        public string promoUrl;
        public string endUrl;
        public Texture2D frontTexture;
        public Texture2D promoTexture;
        public Texture2D endTexture;

        [Header("UI")]
        public Image frontImage;
        public Image promoImage;
        public Image endImage;

        [Header("Event")]
        public UnityEvent OnReady;

        void Start()
        {
            // The storage keys come from the field names, so renaming these fields would orphan
            // the saved config and the saved click.
            storagePromoConfig = new StorageValueString(nameof(storagePromoConfig));
            storagePromoClicked = new StorageValueString(nameof(storagePromoClicked));

            // Both screens start hidden, so frontImage and promoImage must be assigned before
            // Start runs.
            FrontHide();
            PromoHide();

            CheckConfig();
        }

        private void CheckConfig()
        {
            // An empty cache means nothing can be shown until the download finishes; a cached
            // config lets the screens work offline straight away.
            if (storagePromoConfig.value == string.Empty)
            {
                Debug.Log("No config - download config");
                StartCoroutine(DownloadPromo());
            }
            else
            {
                Debug.Log("Config exists - load it and wait for 2 mins to download fresh");
                LoadConfig(storagePromoConfig.value);
                StartCoroutine(LoadResources());
                StartCoroutine(DownloadPromo(FRESH_CONFIG_CHECK_DELAY));
            }
        }

        const float FRESH_CONFIG_CHECK_DELAY = 120f;
        const float FRESH_CONFIG_RECHECK_DELAY = 300f;
        /// <summary>
        /// Waits, fetches the config, and on an empty body or a parse failure schedules another
        /// attempt five minutes later; these retries repeat with no limit.
        /// </summary>
        private IEnumerator DownloadPromo(float wait = 0f)
        {
            yield return new WaitForSeconds(wait);
            UnityWebRequest request = UnityWebRequest.Get(PromoConfigUrl);
            yield return request.SendWebRequest();
            string configText = request.downloadHandler.text;

            if (configText == string.Empty)
            {
                StartCoroutine(DownloadPromo(FRESH_CONFIG_RECHECK_DELAY));
                yield break;
            }

            // LoadConfig writes to the cache only after a successful parse, so a bad download
            // never replaces a good cached config.
            if (!LoadConfig(configText))
            {
                StartCoroutine(DownloadPromo(FRESH_CONFIG_RECHECK_DELAY));
                yield break;
            }

            // A successful refresh reloads every texture with the new names.
            yield return StartCoroutine(LoadResources());
        }

        /// <summary>
        /// Returns false if the text is not a flat string-to-string YAML map or parses to null. Any
        /// missing key gives an empty string, which later keeps that screen hidden.
        /// </summary>
        private bool LoadConfig(string configText)
        {
            IDeserializer ymlDeserializer = new Deserializer();
            Dictionary<string, string> cfg = null;
            try
            {
                cfg = ymlDeserializer.Deserialize<Dictionary<string, string>>(configText);
            }
            catch
            {
                Debug.LogWarning("Wrong config");
                return false;
            }
            if (cfg == null) { return false; }

            // The raw text is cached, not the parsed values, so the next start parses it again.
            storagePromoConfig.value = configText;

            // image names
            frontImageName = ImageNameFromConfig(cfg, "image-frontscreen");
            promoImageName = ImageNameFromConfig(cfg, "image-promo");
            endImageName = ImageNameFromConfig(cfg, "image-endscreen");

            // urls
            frontAppstoreUrl = cfg.ContainsKey("url-start-appstore") ? cfg["url-start-appstore"] : string.Empty;
            frontGoogleplayUrl = cfg.ContainsKey("url-start-googleplay") ? cfg["url-start-googleplay"] : string.Empty;
            promoAppstoreUrl = cfg.ContainsKey("url-promo-appstore") ? cfg["url-promo-appstore"] : string.Empty;
            promoGoogleplayUrl = cfg.ContainsKey("url-promo-googleplay") ? cfg["url-promo-googleplay"] : string.Empty;
            endAppstoreUrl = cfg.ContainsKey("url-end-appstore") ? cfg["url-end-appstore"] : string.Empty;
            endGoogleplayUrl = cfg.ContainsKey("url-end-googleplay") ? cfg["url-end-googleplay"] : string.Empty;
            // The Windows editor is grouped with iPhone so that App Store links can be tried while
            // editing.
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WindowsEditor)
            {
                frontUrl = frontAppstoreUrl;
                promoUrl = promoAppstoreUrl;
                endUrl = endAppstoreUrl;
            }
            if (Application.platform == RuntimePlatform.Android)
            {
                frontUrl = frontGoogleplayUrl;
                promoUrl = promoGoogleplayUrl;
                endUrl = endGoogleplayUrl;
            }

            return true;
        }

        /// <summary>
        /// Returns the configured name, or an empty string if the key is missing or the name is
        /// rooted, contains a colon or has a ".." segment. For example, "banner.png" and
        /// "sub/banner.png" pass, while "/banner.png", "C:banner.png" and "sub/../banner.png" all
        /// give an empty string. A null or empty value is returned as it stands.
        /// </summary>
        private static string ImageNameFromConfig(Dictionary<string, string> cfg, string key)
        {
            if (!cfg.ContainsKey(key)) { return string.Empty; }
            string name = cfg[key];
            if (string.IsNullOrEmpty(name)) { return name; }
            if (name.StartsWith("/") || name.StartsWith("\\") || name.Contains(":")) { return string.Empty; }
            foreach (string part in name.Split('/', '\\'))
            {
                if (part == "..") { return string.Empty; }
            }
            return name;
        }

        /// <summary>
        /// Shared by every LoadImage run, so the caller must read storageImage.value right after
        /// each load, before the next one replaces it.
        /// </summary>
        StorageFileImage storageImage;
        private IEnumerator LoadImage(string imageName)
        {
            yield return new WaitForEndOfFrame();
            storageImage = new StorageFileImage("promo", imageName);
            // A file cached by an earlier run is reused, so a changed image must come with a new
            // name to be downloaded again.
            if (!storageImage.is_local_file_exists)
            {
                yield return StartCoroutine(storageImage.GetContent(PROMO_URL + imageName, null));
            }
            yield return StartCoroutine(storageImage.LoadTexture());
        }

        /// <summary>
        /// Loads the three images strictly in sequence, because each step copies the texture out of
        /// the shared storageImage.
        /// </summary>
        private IEnumerator LoadResources()
        {
            isLoaded = false;
            yield return new WaitForEndOfFrame();
            // load frontscreen images
            yield return StartCoroutine(LoadImage(frontImageName));
            frontTexture = storageImage.value;

            // load promo images
            yield return StartCoroutine(LoadImage(promoImageName));
            promoTexture = storageImage.value;

            // load endscreen images
            yield return StartCoroutine(LoadImage(endImageName));
            endTexture = storageImage.value;

            isLoaded = true;
            // Listeners are cleared after they are invoked, so the config refresh does not notify
            // them a second time.
            OnReady.Invoke();
            OnReady.RemoveAllListeners();
        }

        // FRONT SCREEN
        public void FrontShow()
        {
            FrontHide();
            // FrontShow hides the screen first, so a call that fails these checks leaves it hidden
            // even if it was visible before.
            if (IsLoaded && frontImageName != string.Empty && frontTexture != null && frontUrl != string.Empty)
            {
                // A new sprite covers the whole texture and uses the pivot of the sprite already
                // on the Image, which therefore must not be null.
                frontImage.overrideSprite = Sprite.Create(frontTexture, new UnityEngine.Rect(0,0, frontTexture.width, frontTexture.height), frontImage.sprite.pivot);
                frontImage.transform.parent.gameObject.SetActive(true);
            }
        }

        public void FrontHide()
        {
            frontImage.transform.parent.gameObject.SetActive(false);
        }

        public void FrontClick()
        {
            Application.OpenURL(frontUrl);
        }

        // PROMO SCREEN
        public void PromoShow()
        {
            // The promo is skipped on the first launch, for players with no ads, and outside the
            // "Loader" scene.
            if (SavesManager.Instance.IsFirstLaunch)
            {
                return;
            }

            if (PurchaseManager.Instance.IsNoAds)
            {
                return;
            }

            if (SceneManager.GetActiveScene().name != "Loader")
            {
                return;
            }

            if (promoShown)
            {
                return;
            }
            // The flag is set before the load and click checks, so a call made before loading
            // finishes still uses up this run's single chance.
            promoShown = true;

            PromoHide();
            // storagePromoClicked holds the image name that was last clicked, so a promo that was
            // clicked stays hidden until the config names a different image.
            if (IsLoaded && promoImageName != string.Empty && promoTexture != null && promoUrl != string.Empty && storagePromoClicked.value != promoImageName)
            {
                promoImage.overrideSprite = Sprite.Create(promoTexture, new UnityEngine.Rect(0, 0, promoTexture.width, promoTexture.height), promoImage.sprite.pivot);
                promoImage.transform.parent.gameObject.SetActive(true);
            }
        }

        public void PromoHide()
        {
            promoImage.transform.parent.gameObject.SetActive(false);
        }

        public void PromoClick()
        {
            PromoHide();
            // Storing the name, not a flag, lets a new promo image reappear for players who
            // clicked an earlier one.
            storagePromoClicked.value = promoImageName;
            Application.OpenURL(promoUrl);
        }

        // END SCREEN
        public void EndShow()
        {
            if (IsLoaded && endImageName != string.Empty && endTexture != null && endUrl != string.Empty)
            {
                endImage.overrideSprite = Sprite.Create(endTexture, new UnityEngine.Rect(0, 0, endTexture.width, endTexture.height), endImage.sprite.pivot);
                endImage.transform.parent.gameObject.SetActive(true);
            }
        }

        public void EndHide()
        {
            endImage.transform.parent.gameObject.SetActive(false);
            // Closing the end screen always returns to the main menu, including when EndClick is
            // the caller.
            MenuController.Instance.ShowMainMenu();
        }

        public void EndClick()
        {
            // The menu is restored before the store page opens, so the app is already back on the
            // main menu when the player returns.
            EndHide();
            Application.OpenURL(endUrl);
        }
    }
}
