/*
 * Plays the intro video and sound while checking the stored email and key code against license
 * servers, then loads the "Game" scene. InitializeGame runs once as a coroutine from Start. It
 * reads saved settings into GUISettingss, validates the key against one of three key kinds, and
 * fetches version files, which may trigger a data download. Its results go into static fields and
 * GUIAbout flags. Update waits for allchecks, set as the coroutine's last step, or for a 15-second
 * timeout before it switches scenes. OnGUI draws the video, the status message, a new-version
 * button and the progress of any download.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;

[Serializable]
public class PlayIntroSound : MonoBehaviour
{
    public GUIStyle CustomText;
    /// <summary>
    /// Status text shown under the video by OnGUI. Each check overwrites it, so the last matching
    /// branch decides what the player reads.
    /// </summary>
    private string messageString;
    /// <summary>
    /// Holds the server reply while it is parsed. It starts as the raw response and is then
    /// replaced by its second '&gt;' field.
    /// </summary>
    private object theresult;

    /// <summary>
    /// Saved email, stored as object. Update reads it again after the timeout, so it must stay a
    /// string or be coercible to one.
    /// </summary>
    [NonSerialized]
    public static object theemail;

    [NonSerialized]
    public static object thecode;

    public MovieTexture MyVideoTexture;

    /// <summary>
    /// Version of this build. An update is only downloaded when the published version differs from
    /// it.
    /// </summary>
    [NonSerialized]
    public static string gameversion = "3.1.0.0";

    /// <summary>
    /// Starts equal to gameversion, so a failed version fetch leaves the two equal and no update is
    /// attempted.
    /// </summary>
    [NonSerialized]
    public static object publishedversion;

    [NonSerialized]
    public static object previousversion;

    /// <summary>
    /// Local major version. A different published major version turns off the in-place data update
    /// and shows the download button instead.
    /// </summary>
    [NonSerialized]
    public static object mayorversion;

    [NonSerialized]
    public static object publmayorversion;

    /// <summary>
    /// Becomes true only at the very end of InitializeGame. Update will not leave the intro through
    /// the normal path until it does.
    /// </summary>
    [NonSerialized]
    public static bool allchecks;

    /// <summary>
    /// True while a data update downloads. It suppresses the 15-second timeout in Update and turns
    /// on the progress bar in OnGUI.
    /// </summary>
    private bool updating;
    /// <summary>
    /// Download progress from 0 to 1, copied from the request every 0.1 seconds and drawn as the
    /// bar width.
    /// </summary>
    private float upgprogress;
    public GameObject loading;
    public GUISkin skinrest;

    public PlayIntroSound()
    {
        // Starting empty keeps the label blank until a check writes a message.
        messageString = string.Empty;
    }

    public virtual void Start()
    {
        // Guards against a zero-sized window, which would also break the width and height ratios
        // in OnGUI.
        if (Screen.width == 0 || Screen.height == 0)
        {
            Screen.SetResolution(600, 600, false);
        }

        updating = false;
        allchecks = false;
        // Clearing the flags before the coroutine starts makes Update wait for this run's checks.
        StartCoroutine_Auto(InitializeGame());
    }

    public virtual IEnumerator InitializeGame()
    {
        // The video and audio start together. Update later treats both having stopped as the end
        // of the intro.
        if (!MyVideoTexture.isPlaying)
        {
            MyVideoTexture.Play();
            audio.Play();
        }

        gameversion = "3.1.0.0";
        // Seeds the published values with the local ones so that failed fetches later count as "up
        // to date".
        publishedversion = gameversion;
        mayorversion = "7";
        publmayorversion = mayorversion;
        GUIAbout.coincharged = false;
        // Default values apply when a key was never saved, for example 0.5 for background volume
        // on a first run.
        GUISettingss.volumeFX = PlayerPrefs.GetFloat("VolumeFX", 1f);
        GUISettingss.volumeBG = PlayerPrefs.GetFloat("VolumeBG", 0.5f);
        GUISettingss.selectionLevel = PlayerPrefs.GetInt("Level", 0);
        GUISettingss.selectionSet = PlayerPrefs.GetInt("TileSet", 0);
        GUISettingss.anihilation = PlayerPrefs.GetInt("Anihilation", 0) == 1;
        GUISettingss.relaxmode = PlayerPrefs.GetInt("RelaxMode", 0) == 1;
        GUISettingss.showInstructions = PlayerPrefs.GetInt("Instructions", 1) == 1;
        theemail = PlayerPrefs.GetString("Email", string.Empty);
        thecode = PlayerPrefs.GetString("KeyCode", string.Empty);

        // Waits one second after loading the preferences before any license check runs.
        yield return new WaitForSeconds(1);

        string email = (string)theemail;
        string code = (string)thecode;

        // Emails of six characters or fewer skip every check and leave the game locked.
        if (email.Length > 6)
        {
            // The key code is compared in turn with keys generated from the email for three tags.
            // The first match chooses the subscription, pay-per-play or plain license path.
            string subscriptionKey = GUIAbout.generatePassword(email, "Subscription");
            if (subscriptionKey == code)
            {
                WWWForm subscriptionForm = new WWWForm();
                subscriptionForm.AddField("id", "null");
                subscriptionForm.AddField("Key", code);
                // Posts the key to the subscription server and suspends the coroutine until the
                // reply arrives.
                WWW request = new WWW(GUIAbout.thesaddress, subscriptionForm);
                yield return request;

                string expiration = null;
                string subscriptionStatus = null;
                if (!string.IsNullOrEmpty(request.error))
                {
                    theresult = "Error";
                }
                else
                {
                    theresult = request.text;
                    if (!string.IsNullOrEmpty((string)theresult))
                    {
                        // Removing "<br" and splitting on '>' turns a reply like
                        // "<br>M<br>D<br>VALID" into "", "M", "D", "VALID". Index 1 is the
                        // registered machine, index 2 the expiration and index 3 the status.
                        string[] responseParts = ((string)theresult).Replace("<br", string.Empty).Split('>');
                        theresult = responseParts[1];
                        expiration = responseParts[2];
                        subscriptionStatus = responseParts[3];
                    }
                }

                // Retries once when no reply was stored. It waits two seconds, then yields on the
                // second request.
                if (theresult == null)
                {
                    request = new WWW(GUIAbout.thesaddress, subscriptionForm);
                    yield return new WaitForSeconds(2);
                    yield return request;

                    if (!string.IsNullOrEmpty(request.error))
                    {
                        theresult = "Error";
                    }
                    else
                    {
                        theresult = request.text;
                        if (!string.IsNullOrEmpty((string)theresult))
                        {
                            string[] responseParts = ((string)theresult).Replace("<br", string.Empty).Split('>');
                            theresult = responseParts[1];
                            expiration = responseParts[2];
                            subscriptionStatus = responseParts[3];
                        }
                    }
                }

                string result = (string)theresult;
                // These ifs are not exclusive. Later matches overwrite messageString, and only a
                // machine match with status VALID unlocks.
                if (result == string.Empty)
                {
                    messageString = "This license is not registered \nas a previous purchase.";
                }
                if (result == "Error")
                {
                    messageString = "Please connect your computer to the \nInternet to validate your subscription.";
                }
                string macAddress = GUIAbout.getMacAddress();
                // A license counts as belonging to this computer when the server's machine field
                // equals the local MAC address.
                if (result == macAddress && subscriptionStatus == "EXPIRED")
                {
                    messageString = "This subscription has expired.\nPlease visit www.kubix-games.example to renew it.";
                }
                if (result == macAddress && subscriptionStatus == "VALID")
                {
                    GUIAbout.unlocked = true;
                    GUIAbout.expiration = expiration;
                }
                // Any other non-empty machine value except "Unassigned" means the key is bound to
                // a different computer.
                if (result != null && result != "Error" && result != macAddress && result != string.Empty && result != "Unassigned")
                {
                    messageString = "There is another computer \nregistered with this license.";
                }
            }
            else
            {
                // Coins are reset first, so every path that does not reach the machine match
                // leaves the player with zero coins.
                GUIAbout.koins = 0;
                string payPerPlayKey = GUIAbout.generatePassword(email, "PayPerPlay");
                if (payPerPlayKey == code)
                {
                    WWWForm subscriptionForm = new WWWForm();
                    subscriptionForm.AddField("id", "null");
                    subscriptionForm.AddField("Key", code);
                    WWW request = new WWW(GUIAbout.thepaddress, subscriptionForm);
                    yield return request;

                    int coins = 0;
                    if (!string.IsNullOrEmpty(request.error))
                    {
                        theresult = "Error";
                    }
                    else
                    {
                        theresult = request.text;
                        if (!string.IsNullOrEmpty((string)theresult))
                        {
                            string[] coinsParts = ((string)theresult).Replace("<br", string.Empty).Split('>');
                            theresult = coinsParts[1];
                            // The third field of the pay-per-play reply is the coin count. The
                            // second field is the machine, as with subscriptions.
                            coins = UnityScript.Lang.UnityBuiltins.parseInt(coinsParts[2]);
                        }
                    }

                    if (theresult == null)
                    {
                        request = new WWW(GUIAbout.thepaddress, subscriptionForm);
                        yield return new WaitForSeconds(2);
                        yield return request;

                        if (!string.IsNullOrEmpty(request.error))
                        {
                            theresult = "Error";
                        }
                        else
                        {
                            theresult = request.text;
                            if (!string.IsNullOrEmpty((string)theresult))
                            {
                                string[] coinsParts = ((string)theresult).Replace("<br", string.Empty).Split('>');
                                theresult = coinsParts[1];
                                coins = UnityScript.Lang.UnityBuiltins.parseInt(coinsParts[2]);
                            }
                        }
                    }

                    string result = (string)theresult;
                    if (result == string.Empty)
                    {
                        messageString = "This license is not registered \nas a previous purchase.";
                    }
                    if (result == "Error")
                    {
                        messageString = "Please connect your computer to the \nInternet to validate your game coins.";
                    }
                    string coinsMacAddress = GUIAbout.getMacAddress();
                    // Coins are granted only to the registered machine. A count below 1 shows the
                    // out-of-coins message and keeps koins at 0.
                    if (result == coinsMacAddress)
                    {
                        GUIAbout.koins = coins;
                        if (coins < 1)
                        {
                            messageString = "Your game coins are finished. Please visit \nwww.kubix-games.example to purchase some more.";
                            GUIAbout.koins = 0;
                        }
                    }
                    if (result != null && result != "Error" && result != coinsMacAddress && result != string.Empty && result != "Unassigned")
                    {
                        messageString = "There is another computer \nregistered with this license.";
                    }
                }
                else
                {
                    // Last key kind. A code that matches none of the three kinds locks the game
                    // with an error message.
                    string kubixKey = GUIAbout.generatePassword(email, "Kubix");
                    if (kubixKey != code)
                    {
                        GUIAbout.unlocked = false;
                        messageString = "Email or KeyCode is not correct.";
                    }
                    else if (Application.platform == RuntimePlatform.OSXDashboardPlayer)
                    {
                        // On this platform a matching key unlocks at once, with no server call.
                        GUIAbout.unlocked = true;
                    }
                    else
                    {
                        WWWForm kubixForm = new WWWForm();
                        kubixForm.AddField("id", "null");
                        kubixForm.AddField("Game", "Kubix");
                        kubixForm.AddField("Key", code);
                        WWW request = new WWW(GUIAbout.themaddress, kubixForm);
                        yield return request;

                        // This reply is not split. The whole text is compared with the MAC address
                        // and the other markers below.
                        if (!string.IsNullOrEmpty(request.error))
                        {
                            theresult = "Error";
                        }
                        else
                        {
                            theresult = request.text;
                        }

                        // Same single retry as the other paths: two seconds of delay, then a
                        // second request.
                        if (theresult == null)
                        {
                            request = new WWW(GUIAbout.themaddress, kubixForm);
                            yield return new WaitForSeconds(2);
                            yield return request;

                            if (!string.IsNullOrEmpty(request.error))
                            {
                                theresult = "Error";
                            }
                            else
                            {
                                theresult = request.text;
                            }
                        }

                        string result = (string)theresult;
                        if (result == string.Empty)
                        {
                            messageString = "This license is not registered \nas a previous purchase.";
                            GUIAbout.unlocked = false;
                        }
                        // A network error unlocks this license kind, so an offline player with a
                        // valid key can still play.
                        if (result == "Error")
                        {
                            GUIAbout.unlocked = true;
                        }
                        string kubixMacAddress = GUIAbout.getMacAddress();
                        if (result == kubixMacAddress)
                        {
                            GUIAbout.unlocked = true;
                        }
                        // Another machine's registration re-locks the game even if an earlier
                        // check unlocked it.
                        if (result != null && result != "Error" && result != kubixMacAddress && result != string.Empty && result != "Unassigned")
                        {
                            messageString = "There is another computer \nregistered with this license.";
                            GUIAbout.unlocked = false;
                        }
                    }
                }
            }
        }
        else
        {
            // Without a usable email nothing is validated and the game stays locked.
            GUIAbout.unlocked = false;
        }

        // Each version fetch replaces the seeded value only on success, so an error keeps the
        // local version.
        WWW versionRequest = new WWW("http://www.kubix-games.example/Kubix/downloads/version.txt");
        yield return versionRequest;
        if (string.IsNullOrEmpty(versionRequest.error))
        {
            publishedversion = versionRequest.text;
        }

        versionRequest = new WWW("http://www.kubix-games.example/Kubix/downloads/mayorversion.txt");
        yield return versionRequest;
        if (string.IsNullOrEmpty(versionRequest.error))
        {
            publmayorversion = versionRequest.text;
        }

        if (Application.platform == RuntimePlatform.OSXPlayer)
        {
            versionRequest = new WWW("http://www.kubix-games.example/Kubix/downloads/preversion.txt");
            yield return versionRequest;
            if (string.IsNullOrEmpty(versionRequest.error))
            {
                previousversion = versionRequest.text;
            }
        }

        if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(publishedversion, gameversion)
            && Boo.Lang.Runtime.RuntimeServices.EqualityOperator(publmayorversion, mayorversion)
            && Application.platform == RuntimePlatform.OSXPlayer)
        {
            updating = true;
            upgprogress = 0f;
            WWW updateDownload = new WWW("https://www.kubix-games.example/Kubix/downloads/Data.zip");
            // Polls the download instead of yielding on it, so upgprogress can be refreshed for
            // the progress bar every 0.1 seconds.
            while (!updateDownload.isDone)
            {
                upgprogress = updateDownload.progress;
                yield return new WaitForSeconds(0.1f);
            }

            if (string.IsNullOrEmpty(updateDownload.error))
            {
                // The data archive is written beside the app. As the message says, it takes effect
                // only on the next launch.
                File.WriteAllBytes("Kubix.app/Contents/Data.zip", updateDownload.bytes);
                messageString = "Update Installed. Changes will not take \nplace until you next run the Game.";
            }
            else
            {
                print("Error");
            }

            updating = false;
            yield return new WaitForSeconds(2);
        }

        // Windows counterpart of the update above, using its own archive and target path.
        if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(publishedversion, gameversion)
            && Boo.Lang.Runtime.RuntimeServices.EqualityOperator(publmayorversion, mayorversion)
            && Application.platform == RuntimePlatform.WindowsPlayer)
        {
            updating = true;
            upgprogress = 0f;
            WWW updateDownload = new WWW("https://www.kubix-games.example/Kubix/downloads/WData.zip");
            while (!updateDownload.isDone)
            {
                upgprogress = updateDownload.progress;
                yield return new WaitForSeconds(0.1f);
            }

            if (string.IsNullOrEmpty(updateDownload.error))
            {
                // Drops the last five characters of the data path and switches to backslashes.
                // Example: "C:/G/App_Data" becomes "C:\G\App", and the file goes to
                // "C:\G\App\Data\Data.zip".
                string dataPathFolder = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
                dataPathFolder = dataPathFolder.Replace("/", "\\");
                string updateFilePath = dataPathFolder + "\\Data\\Data.zip";
                File.WriteAllBytes(updateFilePath, updateDownload.bytes);
                messageString = "Update Installed. Changes will not take \nplace until you next run the Game.";
            }
            else
            {
                print("Error");
            }

            updating = false;
            yield return new WaitForSeconds(2);
        }

        // Set only after every check and update step finishes, including the two-second pauses
        // after downloads.
        allchecks = true;
    }

    public virtual void Update()
    {
        // Leaves the intro only after the video and sound have ended and all checks are done.
        if (!MyVideoTexture.isPlaying && !audio.isPlaying && allchecks)
        {
            loading.SetActive(true);
            // The intro object is destroyed before the scene switch, and the loading object is
            // shown for the transition.
            Destroy(gameObject);
            Application.LoadLevel("Game");
        }

        // Fallback after 15 seconds of play time, unless a download is running. The intro ends
        // even if the checks have not finished.
        if (Time.time > 15 && !updating)
        {
            GUIAbout.unlocked = false;

            // After the timeout, only a local comparison with the key for the plain license tag
            // decides unlocking. Subscription and pay-per-play keys do not unlock here.
            object b = theemail;
            if (!(b is string))
            {
                b = Boo.Lang.Runtime.RuntimeServices.Coerce(b, typeof(string));
            }

            string a = GUIAbout.generatePassword((string)b, "Kubix");
            if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(a, thecode))
            {
                GUIAbout.unlocked = true;
            }

            loading.SetActive(true);
            Destroy(gameObject);
            Application.LoadLevel("Game");
        }
    }

    public virtual void OnGUI()
    {
        // Scales the GUI so that a virtual width of widthLimit fills the screen, using the same
        // factor on both axes.
        GUI.matrix = Matrix4x4.TRS(
            Vector3.zero,
            Quaternion.AngleAxis(0, new Vector3(0, 1, 0)),
            new Vector3(1f * Screen.width / GUISettingss.widthLimit,
                        1f * Screen.width / GUISettingss.widthLimit,
                        1)
        );

        int guiWidth = GUISettingss.widthLimit;
        // Virtual height keeps the screen's aspect ratio. Example: with widthLimit 1280 on a
        // 1920x1080 screen, the scale is 1.5 and guiHeight is 720.
        int guiHeight = GUISettingss.widthLimit * Screen.height / Screen.width;

        // Draws the video in a 600x400 box centred in virtual coordinates.
        GUI.Box(new Rect(guiWidth / 2 - 300, guiHeight / 2 - 200, 600, 400), MyVideoTexture);

        GUI.skin = skinrest;
        GUI.skin.label.alignment = TextAnchor.UpperCenter;
        GUI.Label(new Rect(guiWidth / 2 - 200, guiHeight - 180, 400, 50), messageString);

        // The download button appears only when the published major version differs. Each platform
        // opens its own archive, and Linux goes through Shell.
        if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(publmayorversion, mayorversion)
            && GUI.Button(new Rect(guiWidth / 2 - 120, guiHeight - 80, 240, 60), "Download New Version"))
        {
            if (Application.platform == RuntimePlatform.OSXPlayer)
            {
                Application.OpenURL("http://www.kubix-games.example/Kubix/downloads/MacOSX/Kubix.zip");
            }
            if (Application.platform == RuntimePlatform.WindowsPlayer)
            {
                Application.OpenURL("http://www.kubix-games.example/Kubix/downloads/Windows/Kubix.zip");
            }
            if (Application.platform == RuntimePlatform.LinuxPlayer)
            {
                Shell.shell("xdg-open", "http://www.kubix-games.example/Kubix/downloads/Linux/Kubix.zip");
            }
        }

        // Progress bar: an empty 210-wide frame with a filled bar inside it that is 200 times
        // upgprogress wide.
        if (updating)
        {
            GUI.Label(new Rect(Screen.width / 2 - 50, Camera.main.pixelRect.height - 70, 200, 20), "Updating the Game...");
            GUI.Button(new Rect(Screen.width / 2 - 105, Camera.main.pixelRect.height - 50, 210, 20), string.Empty);
            // A minimum of 0.05 keeps the bar visible, 10 units wide, before any progress is
            // reported.
            if (upgprogress < 0.05f)
            {
                upgprogress = 0.05f;
            }
            GUI.Button(new Rect(Screen.width / 2 - 100, Camera.main.pixelRect.height - 45, 200 * upgprogress, 10), string.Empty);
        }

        // Restores the alignment changed above, because the label alignment belongs to the shared
        // skin.
        GUI.skin.label.alignment = TextAnchor.UpperLeft;
    }

    public virtual void Main()
    {
    }
}
