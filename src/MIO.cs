using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
#if UNITY_IOS || UNITY_ANDROID
using UnityEngine.Advertisements;
#endif
#if UNITY_IOS || UNITY_OSX
using UnityEngine.SocialPlatforms;
#endif

public class MIO : MonoBehaviour
{
#pragma warning disable 219

    private const string URL_SUPPORT_BBS = "http://www.samplegames.example/bbs/patio.cgi";

    private static GameObject objSys;

    public const int MAX_COUNT_TO_REVIEW = 20;

    public enum FACECAM
    {
        NOT_USE,
        USE_WITHOUT_PREVIEW,
        USE_WITH_PREVIEW,
        USE_AUDIO_ONLY
    };

    public static int countForReview = MAX_COUNT_TO_REVIEW;

    public static FACECAM useFaceCamera;

    public static bool recordPlayVideo;

    public static bool haveVideo;

    public static SpriteAlignment faceCameraAlignment = SpriteAlignment.TopRight;

    public static Texture2D pictureTexture;
    public static Texture2D captureTexture;
    private static string shareText = string.Empty;
    private static string shareUrl = string.Empty;
    public static string tweetText = string.Empty;

    public static Signboard scrSignboard;

    public static Texture2D waterMark;
    public static string captureFileName = string.Empty;

    public static Button btnFaceCamera;
    public static MyButtonCycle btcFaceCamera;

    public static Toggle tglRecordPlayVideo;

    public static float[] ConvertBytesToFloats(byte[] bt)
    {
        float[] fl = new float[bt.Length / 4];
        for (int i = 0; i < fl.Length; i++)
        {
            fl[i] = System.BitConverter.ToSingle(bt, i * 4);
        }
        return fl;
    }

    public static byte[] ConvertFloatsToBytes(float[] fl)
    {
        byte[] bt = new byte[fl.Length * 4];
        for (int i = 0; i < fl.Length; i++)
        {
            byte[] tmp = System.BitConverter.GetBytes(fl[i]);
            bt[i * 4] = tmp[0];
            bt[i * 4 + 1] = tmp[1];
            bt[i * 4 + 2] = tmp[2];
            bt[i * 4 + 3] = tmp[3];
        }
        return bt;
    }

    public static class Serialize
    {
        public static void Save<T>(string prefKey, T serializableObject)
        {
            MemoryStream memoryStream = new MemoryStream();
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            binaryFormatter.Serialize(memoryStream, serializableObject);
            string base64 = System.Convert.ToBase64String(memoryStream.ToArray());
            PlayerPrefs.SetString(prefKey, base64);
        }

        public static T Load<T>(string prefKey)
        {
            if (!PlayerPrefs.HasKey(prefKey)) return default(T);

            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            string base64 = PlayerPrefs.GetString(prefKey);
            var memoryStream = new MemoryStream(System.Convert.FromBase64String(base64));
            return (T)binaryFormatter.Deserialize(memoryStream);
        }
    }

    private void Awake()
    {
        objSys = GameObject.Find("System");
        captureFileName = Application.persistentDataPath + "/screenshot.png";
        waterMark = Instantiate(Resources.Load("Texture/WaterMark/WaterMark")) as Texture2D;
        LoadCountForReview();
    }

    public static string GetUrlTwitter(string mes)
    {
        return "https://twitter.com/intent/tweet?text=" + WWW.EscapeURL(mes);
    }

    public static string GetUrlReview(bool flgTop)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor)
        {
            return "http://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=" + Game.appleId + "&mt=8&type=Purple+Software";
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            return URL_SUPPORT_BBS;
        }
        else
        {
            switch (Game.publishSite)
            {
                case "AMAZON":
                    string s = string.Empty;
                    switch (Localize.language)
                    {
                        case SystemLanguage.Japanese: s = "co.jp"; break;
                        case SystemLanguage.German: s = "de"; break;
                        case SystemLanguage.French: s = "fr"; break;
                        case SystemLanguage.Spanish: s = "es"; break;
                        case SystemLanguage.Italian: s = "it"; break;
                        case SystemLanguage.Portuguese: s = "com.br"; break;
                        case SystemLanguage.Chinese: s = "com"; break;
                        default: s = "com"; break;
                    }
                    if (flgTop || Game.ASIN == string.Empty)
                    {
                        return "http://www.amazon." + s + "/gp/mas/dl/android?p=" + Application.identifier;
                    }
                    else
                    {
                        return "http://www.amazon." + s + "/review/create-review/ref=dp_top_cm_cr_acr_wr_link?ie=UTF8&asin=" + Game.ASIN + "&channel=detail-glance&nodeID=";
                    }
                default:
                    return "https://play.google.com/store/apps/details?id=" + Application.identifier;
            }
        }
    }

    public static string GetUrlGameCatalog()
    {
        string s = string.Empty;
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.OSXEditor:
                switch (Localize.language)
                {
                    case SystemLanguage.Japanese: s = "https://itunes.apple.com/jp/artist/sample-developer/id000000000&mt=8"; break;
                    default: s = "https://itunes.apple.com/artist/sample-developer/id000000000&mt=8"; break;
                }
                return s;
            case RuntimePlatform.WindowsPlayer:
                return "http://www.samplegames.example/index.htm";
            default:
                switch (Game.publishSite)
                {
                    case "AMAZON":
                        switch (Localize.language)
                        {
                            case SystemLanguage.Japanese: s = "co.jp"; break;
                            case SystemLanguage.German: s = "de"; break;
                            case SystemLanguage.French: s = "fr"; break;
                            case SystemLanguage.Spanish: s = "es"; break;
                            case SystemLanguage.Italian: s = "it"; break;
                            case SystemLanguage.Portuguese: s = "com.br"; break;
                            default: s = "com"; break;
                        }
                        s = "https://www.amazon." + s + "/s?ie=UTF8&field-brandtextbin=Torvirio%20Games&index=mobile-apps";
                        return s;
                    default:
                        return "https://play.google.com/store/apps/dev?id=0000000000000000000";
                }
        }
    }

    public static string GetShortUrl()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor)
        {
            if (Localize.language == SystemLanguage.Japanese) return "https://apple.co/2IxvVTF";
            else return "https://apple.co/2k73LEc";
        }
        else
        {
            switch (Game.publishSite)
            {
                case "AMAZON":
                    return GetUrlReview(true);
                default:
                    return "https://bit.ly/2IydZfO";
            }
        }
    }

    public static string GetDefaultTweet()
    {
        if (tweetText == string.Empty) return GetShortUrl();
        else return tweetText;
    }

    public static void PrivacyPolicy()
    {
        Application.OpenURL("http://www.samplegames.example/PrivacyPolicy.html");
    }

    public static void GameCatalog()
    {
        Application.OpenURL(GetUrlGameCatalog());
    }

    public static void AppleStore()
    {
        if (Localize.language == SystemLanguage.Japanese)
        {
            Application.OpenURL("https://apple.co/2IxvVTF");
        }
        else
        {
            Application.OpenURL("https://apple.co/2k73LEc");
        }
    }

    public static void GooglePlay()
    {
        Application.OpenURL("https://bit.ly/2IydZfO");
    }

    public static MyCapture TakeScreenShot()
    {
        DestroyCaptureImage();
        MyCapture cap = objSys.AddComponent<MyCapture>();
        return cap;
    }

    public static MyCapture TakeScreenShotWithShare(string txt, string url)
    {
        DestroyCaptureImage();
        MyCapture cap = objSys.AddComponent<MyCapture>();
        cap.withShare = true;
        ShareReady(txt, url);
        return cap;
    }

    public static MyCapture TakeScreenShotWithShare(string txt)
    {
        return TakeScreenShotWithShare(txt, GetShortUrl());
    }

    public static bool EndOfTakeScreenShot()
    {
        return objSys.GetComponent<MyCapture>() == null;
    }

    public static void DispScreenShot(Vector3 posA, Vector3 posB, float sx, float sy, bool flgAnm)
    {
        DestroyScreenShot();
        if (MUI.planeMode == MUI.PLANE.XY)
        {
            scrSignboard = (Instantiate(Resources.Load("PreFab/Signboard/Signboard_XY")) as GameObject).GetComponent<Signboard>();
        }
        else
        {
            scrSignboard = (Instantiate(Resources.Load("PreFab/Signboard/Signboard_XZ")) as GameObject).GetComponent<Signboard>();
        }
        scrSignboard.name = "DispCapture";
        Material mat = Instantiate(Resources.Load("PreFab/Signboard/DispCapture")) as Material;
        mat.mainTexture = pictureTexture;
        scrSignboard.SetMaterial(mat);
        scrSignboard.Init(posA);
        if (0f < sx)
        {
            scrSignboard.SetScaleFitX(sx);
        }
        if (0f < sy)
        {
            scrSignboard.SetScaleFitY(sy);
        }
        scrSignboard.AddFadeIn(0f, 0.5f);
        scrSignboard.AddMove(0f, 1f, posB);
        if (MUI.planeMode == MUI.PLANE.XY)
        {
            scrSignboard.AddRotate(0f, 0f, new Vector3(0f, 0f, 360 + UnityEngine.Random.Range(-180, 180)));
            scrSignboard.AddRotate(0.1f, 0.9f, new Vector3(0f, 0f, 360 + UnityEngine.Random.Range(-10, 10)));
        }
        else
        {
            scrSignboard.AddRotate(0f, 0f, new Vector3(0f, 360 + UnityEngine.Random.Range(-180, 180), 0f));
            scrSignboard.AddRotate(0.1f, 0.9f, new Vector3(0f, 360 + UnityEngine.Random.Range(-10, 10), 0f));
        }
        scrSignboard.AddSound(0.5f, Sound.SE.DISP_CAPTURE);
        scrSignboard.AddPeriod(0.99f);
        if (flgAnm)
        {
            scrSignboard.AddLabel(1f, "Loop");
            scrSignboard.AddZoom(1f, 1f, 1.025f);
            scrSignboard.AddZoom(2f, 1f, 1f);
            scrSignboard.AddLoop(3f, "Loop", -1);
        }
    }

    public static void SaveCaptureImage()
    {
        if (captureTexture == null) return;
        byte[] bytes = captureTexture.EncodeToPNG();
        System.IO.File.WriteAllBytes(captureFileName, bytes);
    }

    public static void DestroyCaptureImage()
    {
        Destroy(pictureTexture);
        Destroy(captureTexture);
        pictureTexture = null;
        captureTexture = null;
        System.IO.File.Delete(captureFileName);
    }

    public static void DestroyScreenShot()
    {
        if (scrSignboard != null)
        {
            Destroy(scrSignboard.gameObject);
        }
        scrSignboard = null;
    }

    public static void ShareReady(string txt, string url)
    {
        shareText = txt;
        shareUrl = url;
    }

    public static void Share()
    {
        Share(shareText, shareUrl);
    }

    public static void Share(string txt, string url)
    {
        SocialConnector.SocialConnector.Share(txt, url);
        EnableShareButton();
    }

    public static void ShareImage()
    {
        ShareImage(shareText, shareUrl);
    }

    public static void ShareImage(string txt, string url)
    {
        SaveCaptureImage();
        if (File.Exists(Application.persistentDataPath + "/screenshot.png"))
        {
            SocialConnector.SocialConnector.Share(txt, url, Application.persistentDataPath + "/screenshot.png");
        }
        else
        {
            Share(txt, url);
        }
        EnableShareButton();
    }

    private static void EnableShareButton()
    {
        GameObject objBtn = GameObject.Find("Share");
        if (objBtn == null) return;
        Button btn = objBtn.GetComponent<Button>();
        if (btn == null) return;
        btn.interactable = true;
    }

    public static void DispReviewDialog(bool flgFrc)
    {
        if (flgFrc == false)
        {
            if (0 <= countForReview) SaveCountForReview(countForReview - 1);
            if (countForReview != 0) return;
        }
        MUI.DialogSetupReview(true);
        SaveCountForReview(MAX_COUNT_TO_REVIEW);
    }

    public static void ReviewInSwitch()
    {
        switch (MUI.DialogUpdate())
        {
            case "ScreenCancel":
            case "0":
                SaveCountForReview(MAX_COUNT_TO_REVIEW);
                Sound.Play(Sound.SE.CANCEL);
                break;
            case "1":
                SaveCountForReview(-1);
                Review();
                break;
            case "2":
                SaveCountForReview(-1);
                Sound.Play(Sound.SE.CANCEL);
                break;
        }
    }

    public static void LoadCountForReview()
    {
        countForReview = PlayerPrefs.GetInt("CountForReview", MAX_COUNT_TO_REVIEW);
    }

    public static void SaveCountForReview(int cnt)
    {
        countForReview = cnt;
        PlayerPrefs.SetInt("CountForReview", countForReview);
        PlayerPrefs.Save();
    }

    public static void Review()
    {
        Application.OpenURL(GetUrlReview(false));
    }

    public static void ToSystemMenu()
    {
        Game.quitButton.Push();
        Sound.Play(Sound.SE.PAUSE);
        MUI.DialogSetup("SystemMenu", Localize.GetText("QuitMenu"), "MyDialog", new string[] { "{Yes", "{No(120)|" });
    }

    public static void ToTorvirioMenu(bool flgHlp)
    {
        Game.moaiButton.Push();
        Sound.Play(Sound.SE.PAUSE);
        if (flgHlp)
        {
            MUI.DialogSetup("TorvirioMenu", Localize.GetText("AppTitle") + " ver " + Game.version, "MyDialog", new string[] { "{Back", "{Help(120)|", "-", "@TorvirioReview", "@PrivacyPolicy", "@TorvirioCatalog(120)|" });
        }
        else
        {
            MUI.DialogSetup("TorvirioMenu", Localize.GetText("AppTitle") + " ver " + Game.version, "MyDialog", new string[] { "@TorvirioReview", "@PrivacyPolicy", "@TorvirioCatalog(120)|" });
        }
    }

    public static void VideoInSwitch()
    {
    }

    public static void VideoRecordStart()
    {
    }

    public static void VideoRecordEnd()
    {
    }

    public static void VideoSetFaceCamPreviewOrigin(SpriteAlignment alg)
    {
    }

    public static void VideoSetDefaultMetadata()
    {
    }

    public static WWW Download(string url)
    {
        WWW www = new WWW(url);
        while (!www.isDone) { }
        return www;
    }

    public static WWW DownloadSave(string url, string fileName)
    {
        WWW www = Download(url);
        if (string.IsNullOrEmpty(www.error)) FileSaveBinary(fileName, www.bytes);
        return www;
    }

    public static WWW DownloadToTexture(string url, out Texture2D tex)
    {
        tex = new Texture2D(256, 256);
        WWW www = Download(url);
        www.LoadImageIntoTexture(tex);
        return www;
    }

    public static byte[] FileLoadBinary(string fileName)
    {
        FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
        BinaryReader r = new BinaryReader(fs);
        fs.Seek(0, SeekOrigin.Begin);
        byte[] bt = r.ReadBytes((int)fs.Length);
        r.Close();
        fs.Close();
        return bt;
    }

    public static void FileSaveBinary(string fileName, byte[] dat)
    {
        FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write);
        BinaryWriter w = new BinaryWriter(fs);
        w.Write(dat);
        w.Close();
        fs.Close();
    }

    public static string FileLoadText(string fileName)
    {
        FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
        StreamReader sr = new StreamReader(fs);
        string txt = sr.ReadToEnd();
        sr.Close();
        fs.Close();
        return txt;
    }

    public static void FileSaveText(string fileName, string txt)
    {
        StreamWriter sw = new StreamWriter(fileName, false);
        sw.Write(txt);
        sw.Close();
    }

    public static string[] OpenReadToken(string FileName, int Ofst, bool FlgWcm, bool FlgWbl)
    {
        char[] delimiter = { '\r', '\n' };
        string read = FileLoadText(FileName);

        return read.Split(delimiter);
    }

}
