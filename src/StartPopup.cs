/*
 * Decides on start whether to show an update menu: when enabled, it first checks connectivity with
 * a synchronous HTTP request, then compares today's date with one stored in PlayerPrefs. On a new
 * day it shows the menu, hides the banner menu widget, and runs a coroutine that shows each
 * load-state label for a random wait before restoring both. Otherwise it just sets the static
 * shown flag.
 */
using System;
using System.Collections;
using System.Net;
using System.IO;
using UnityEngine;

public class StartPopup : MonoBehaviour
{

    public UILabel centerText;
    public GameObject updateMenu;
    public LoadingIndicator loading;
    private string[] loadStates = { "Check for updates", "Downloading", "Installing" };

    private int state = 0;
    public bool Disabled = true;

    public static bool shown = false;

    bool isBannerLoaded = false;
    public bool debugShow = false;
    // Use this for initialization
    void Start()
    {
        if (Disabled)
            return;
        if (IsConnected())
        {


            // On the very first run there is no stored key, so the date is saved and the menu
            // stays hidden until a later day.
            if (CheckLastDate())
            {
                updateMenu.SetActive(true);
                StartCoroutine(LoadTimer());
                transform.root.GetComponentInChildren<BannerSetup>().menuWidget.gameObject.SetActive(false);
            }
            else
            {
                shown = true;
            }
        }
    }

    private bool CheckLastDate()
    {
        if (!PlayerPrefs.HasKey("FullScreenShowData"))
        {
            PlayerPrefs.SetString("FullScreenShowData", DateTime.Today.ToString());
            return false;
        }
        if (PlayerPrefs.GetString("FullScreenShowData") != DateTime.Today.ToString())
        {
            PlayerPrefs.SetString("FullScreenShowData", DateTime.Today.ToString());
            return true;
        }
        return false;
    }


    void interstitialLoadedEvent()
    {
        // Makes each later step of LoadTimer wait 1–3 seconds instead of 7–14.
        isBannerLoaded = true;
    }

    IEnumerator LoadTimer()
    {
        float timer = 0;
        while (state < loadStates.Length)
        {
            if (isBannerLoaded)
                timer = UnityEngine.Random.Range(1.0f, 3.0f);
            else
                timer = UnityEngine.Random.Range(7.0f, 14.0f);
            // Speed scales inversely with the wait, e.g. a 2-second wait gives 256*14/2 = 1792.
            loading.speed = (256.0f * 14.0f) / timer;
            // The post-increment shows the current label and advances, so the loop runs once per
            // entry, three times here.
            centerText.text = loadStates[state++];
            yield return new WaitForSeconds(timer);
        }
        updateMenu.SetActive(false);
        transform.root.GetComponentInChildren<BannerSetup>().menuWidget.gameObject.SetActive(true);
        shown = true;

    }
    void interstitialFailedEvent()
    {
    }


    static string GetHtmlFromUri(string resource)
    {
        string html = string.Empty;
        HttpWebRequest req = (HttpWebRequest)WebRequest.Create(resource);
        req.Timeout = 4500;
        req.ReadWriteTimeout = 4500;
        try
        {
            using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
            {
                // Only codes 200 to 298 count as success; any exception, including the 4500 ms
                // timeouts, yields an empty string.
                bool isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
                if (isSuccess)
                {
                    html = "ok";
                }
            }
        }
        catch
        {
            //carry on 

            return string.Empty;
        }
        return html;

    }

    public static bool IsConnected(string hostedURL = "http://www.google.com")
    {
        bool result;
        try
        {
            string HtmlText = GetHtmlFromUri(hostedURL);
            // Any non-empty result means the request succeeded.
            if (HtmlText == string.Empty)
            {
                result = false;
            }
            else
            {
                result = true;
            }
        }
        catch (IOException)
        {
            result = false;
        }
        return result;
    }
}
