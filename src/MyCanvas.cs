/*
 * Shows a menu or dialog panel, fading it in and out, building its button rows from a string spec
 * and passing button presses back to a caller that polls each frame. Setup, FadeIn or Display put
 * mode into FADE_IN. Update then advances the fade until mode becomes INPUT, and only in that mode
 * do clicks reach lastPushButton. MenuUpdate or GetPushButton reads and clears that press, and
 * FadeOut or Disable runs a fade-out that deactivates or destroys the object. One timer, count, is
 * shared by the fades and by Move, Rotate and Zoom, and defaultScale is the base scale the idle
 * effects wobble around.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


public class MyCanvas : MonoBehaviour
{
    /// <summary>
    /// Life cycle of the panel: STANDBY, then FADE_IN, then INPUT while it waits for a press, then
    /// FADE_OUT, which ends back in STANDBY with the object inactive.
    /// </summary>
    public enum MODE
    {
        STANDBY,
        FADE_IN,
        INPUT,
        FADE_OUT,
    }

    /// <summary>
    /// Bit flags, so Move, Rotate and Zoom can run at the same time; Update_Transform tests each
    /// bit on its own.
    /// </summary>
    public enum TRANS
    {
        NOP = 0x00,
        MOVE = 0x01,
        ROTATE = 0x02,
        ZOOM = 0x04,
    }

    /// <summary>
    /// Bit flags for the idle effects Update applies every frame; SWING_BUBBLE and SWING_SWELL are
    /// ready-made combinations.
    /// </summary>
    public enum EFFECT
    {
        NOP      = 0x00,
        SWING    = 0x01,
        BUBBLE   = 0x02,
        SWELL    = 0x04,
        
        SWING_BUBBLE = SWING | BUBBLE,
        SWING_SWELL  = SWING | SWELL,
    }

    public enum FADE_EFFECT
    {
        NOP,    // なし
        ZOOM,   // 拡大縮小
        POPUP,  // お餅
    }

    /// <summary>
    /// Icon placement read from a button label's first character in Setup; LEFT_RIGHT puts an icon
    /// on both sides.
    /// </summary>
    private enum ICON {
        NON        = 0x00,
        LEFT       = 0x01,
        RIGHT      = 0x02,
        CENTER     = 0x04,
        LEFT_RIGHT = LEFT | RIGHT
    };

    /// <summary>
    /// Seconds a "ScreenCancel" press is ignored after the panel enters INPUT, counted by
    /// cancelCount.
    /// </summary>
    const float SCREEN_CANCEL_DELAY = 1.5f;

    /// <summary>
    /// When set, any button press read by GetPushButton also starts FadeOut, and FadeOut sets
    /// Game.touchLock.
    /// </summary>
    public  bool  dialogMode = false;
    public  bool  doLocalize = true;
    /// <summary>
    /// When set, Setup hides the unused caption or image and destroys panel rows that get no
    /// buttons.
    /// </summary>
    public  bool  removeNeedless = true;

    public  float termFadeIn = 0.5f;
    public  float termFadeOut = 0.5f;
    public FADE_EFFECT fadeEffect = FADE_EFFECT.ZOOM;
    /// <summary>
    /// Target scales for the ZOOM fade: fade-in goes from ScaleFadeOut down to ScaleFadeIn, and
    /// fade-out goes back the other way.
    /// </summary>
    public float ScaleFadeIn = 1.0f;
    public float ScaleFadeOut = 1.2f;

    public  EFFECT effect = EFFECT.NOP;
    public MyButton.EFFECT buttonEffect = MyButton.EFFECT.NOP;

    /// <summary>
    /// Paired by index with localizeFolder, so localizeFolder must be at least as long as this
    /// array.
    /// </summary>
    public  RawImage[] localizeImage = new RawImage[0];
    public  string[]   localizeFolder = new string[0];
    /// <summary>
    /// Original texture names of localizeImage, filled in Awake and reused by ReAwake so language
    /// suffixes never pile up on a name.
    /// </summary>
    string[] localizeImageLabel = new string[0];

    public GameObject[] changeShareIcon;

    public  MODE  mode;
    public  float lastValue;

    /// <summary>
    /// Child object names looked up in Awake; scrButton holds the MyButton found for each name at
    /// the same index, or null.
    /// </summary>
    string[] buttonName = new string[] {
        "LeaderBoard", "Achievements", "GooglePlus",
        "MyAdBanner", "MuteSound", "MuteMusic", "Help",
        "Share", "ShareSNS", "ShareUnder", "ShareUnderSNS",
        "Review", "Video", "Setting", "Cancel",
        "MuteNotification", "Pulldown", "Language", "InitSave" };

    /// <summary>
    /// Press recorded by OnCLick; GetPushButton reads it once and clears it.
    /// </summary>
    public string   lastPushButton = string.Empty;

    /// <summary>
    /// Set by the first Setup; later Setup calls only restart the fade-in and keep the rows that
    /// were built.
    /// </summary>
    bool    isReady = false;
    /// <summary>
    /// Elapsed seconds for the current fade or transform; the fades and Move, Rotate and Zoom all
    /// share it.
    /// </summary>
    float   count = 0f;
    /// <summary>
    /// When set, the end of a fade-out destroys the object instead of only deactivating it.
    /// </summary>
    public bool withDestroy = false;

    /// <summary>
    /// Seconds spent in INPUT, capped at SCREEN_CANCEL_DELAY.
    /// </summary>
    float   cancelCount = 0f;

    public  TRANS   transMode = TRANS.NOP;

    Vector3 posFr, posTo;
    Vector3 sclFr, sclTo;
    Vector3 angFr, angTo;
    float   termTrans;

    GameObject      objPanel;
    RectTransform   cmpTraPnl;

    GameObject      objImage;
    RectTransform   cmpTraImg;
    LayoutElement   cmpLayElm;
    float sizeTextureW = 0f;
    float sizeTextureH = 0f;

    Image   imgFade = null;
    Color   fadeColor;

    /// <summary>
    /// Base panel scale that the fades and Zoom set; Update restores it each frame before Bubble or
    /// Swell scale it.
    /// </summary>
    Vector3 defaultScale;

    CanvasGroup canGrp;
    MyButton[]  scrButton;

    /// <summary>
    /// Every Text found by LocalizeTextComponent, paired by index with its original text in
    /// localizeTextLabel, used as the lookup key when re-translating.
    /// </summary>
    UnityEngine.UI.Text[]  localizeText = new UnityEngine.UI.Text[0];
    string[]   localizeTextLabel = new string[0];

    /// <summary>
    /// Running time that drives the Swing, Bubble and Swell waves.
    /// </summary>
    float   cntEff = 0f;

    /// <summary>
    /// Language the panel was last localized for; Fade compares it with Localize.language to decide
    /// whether to re-localize.
    /// </summary>
    SystemLanguage  lastLanguage;

    //--------------------------------------------------
    //  初期化系

    void Awake()
    {
        // Find throws if there is no child named "Panel", because .gameObject is read on a null
        // result.
        objPanel = transform.Find("Panel").gameObject;
        cmpTraPnl = objPanel.GetComponent<RectTransform>();
        canGrp = objPanel.GetComponent<CanvasGroup>();
        canGrp.alpha = 0f;

        // Buttons that are not found stay null, and every Button*All helper skips null entries.
        scrButton = new MyButton[buttonName.Length];
        for(int i = 0; i < buttonName.Length; ++i) {
            GameObject  objMyButton = MyObject.GetChildFromAll(gameObject, buttonName[i]);
            if(objMyButton != null) {
                scrButton[i] = objMyButton.GetComponent<MyButton>();
            }
        }

        Localize.LoadLanguageFile(false);

        localizeImageLabel = new string[localizeImage.Length];
        for(int i = 0; i < localizeImage.Length; ++i) {
            // The texture's authored name becomes the base key, e.g. "Title" in folder "Logo"
            // loads Logo/Title plus Localize.footerMulti, and if that is missing it loads
            // Logo/Title(Eng).
            string  imgName = localizeImage[i].texture.name;
            localizeImageLabel[i] = imgName;

            string  defName = imgName + Localize.footerMulti;
            // The name is unchanged only when footerMulti adds nothing, and then the authored
            // texture is kept.
            if(defName != imgName) {
                localizeImage[i].texture = Resources.Load(localizeFolder[i] + "/" + defName) as Texture;
                if(localizeImage[i].texture == null) {
                    defName = imgName + "(Eng)";
                    localizeImage[i].texture = Resources.Load(localizeFolder[i] + "/" + defName) as Texture;
                }
            }
        }
    }

    void Start()
    {
        Transform   objFade = this.transform.Find("FadePanel");
        if(objFade != null) {
            imgFade = objFade.gameObject.GetComponent<Image>();
            // The authored colour is kept so the fades can reuse its RGB; alpha is zeroed, and the
            // fades raise it to at most 0.5.
            fadeColor = imgFade.color;
            imgFade.color = new Color(imgFade.color.r, imgFade.color.g, imgFade.color.b, 0f);
        }

        objImage = MyObject.GetChildFromAll(gameObject, "MainImage");
        if(objImage != null) {
            cmpTraImg = objImage.GetComponent<RectTransform>();
            cmpLayElm = objImage.GetComponent<LayoutElement>();
            // The texture size is cached so Update can keep the image's aspect ratio; MainImage
            // needs a RawImage with a texture assigned.
            sizeTextureW = objImage.GetComponent<RawImage>().texture.width;
            sizeTextureH = objImage.GetComponent<RawImage>().texture.height;
        }

        if(doLocalize) {
            LocalizeTextComponent(gameObject, true);
        }

        lastLanguage = Localize.language;
    }

    /// <summary>
    /// Re-localizes the images after a language change; unused textures are unloaded first so the
    /// old language's images can be freed.
    /// </summary>
    public void ReAwake()
    {
        UnityEngine.Resources.UnloadUnusedAssets();
        Localize.LoadLanguageFile(false);
        
        for(int i = 0; i < localizeImage.Length; ++i) {
            string  imgName = localizeImage[i].texture.name;
            // The key is built from the stored original name, and the reload is skipped when the
            // current texture already has that name.
            string  defName = localizeImageLabel[i] + Localize.footerMulti;
            if(defName != imgName) {
                localizeImage[i].texture = Resources.Load(localizeFolder[i] + "/" + defName) as Texture;
                if(localizeImage[i].texture == null) {
                    defName = localizeImageLabel[i] + "(Eng)";
                    localizeImage[i].texture = Resources.Load(localizeFolder[i] + "/" + defName) as Texture;
                }
            }
        }

        lastLanguage = Localize.language;
    }

    /// <summary>
    /// Re-applies translations to the cached Text components from their stored original labels,
    /// without walking the hierarchy again.
    /// </summary>
    public void ReStart()
    {
        if(doLocalize) {
            LocalizeTextComponent(gameObject, false);
        }
    }

    //--------------------------------------------------
    //  更新系

    void Update()
    {
        switch(mode) {
            case MODE.STANDBY:
                break;
            case MODE.FADE_IN:
                // FADE_EFFECT.NOP does nothing here, so mode stays as it is until something else
                // changes it.
                switch(fadeEffect) {
                    case FADE_EFFECT.NOP:
                        break;
                    case FADE_EFFECT.ZOOM:
                        Update_FadeInZoom();
                        break;
                    case FADE_EFFECT.POPUP:
                        Update_FadeInPopup();
                        break;
                }
                break;
            case MODE.FADE_OUT:
                switch(fadeEffect) {
                    case FADE_EFFECT.NOP:
                        break;
                    case FADE_EFFECT.ZOOM:
                        Update_FadeOutZoom();
                        break;
                    case FADE_EFFECT.POPUP:
                        Update_FadeOutPopup();
                        break;
                }
                break;
            case MODE.INPUT:
                // The timer grows only while in INPUT and is reset when a fade-in completes, so
                // "ScreenCancel" is blocked for the first 1.5 seconds after each appearance.
                cancelCount = Math.Min(SCREEN_CANCEL_DELAY, cancelCount + Time.deltaTime);
                break;
        }

        if(transMode != TRANS.NOP) {
            Update_Transform();
        }

        // The panel scale is reset to defaultScale every frame, after the fade steps and before
        // the idle effects. This keeps the bubble and swell offsets from compounding, and it also
        // overrides any panel scale set elsewhere. A Zoom moves defaultScale itself, so it shows.
        cmpTraPnl.transform.localScale = defaultScale;

        // Swell runs after Bubble and both start from defaultScale, so with both flags set the
        // Swell scale is the one that shows.
        if((effect & EFFECT.SWING) == EFFECT.SWING) {
            Update_Swing();
        }

        if((effect & EFFECT.BUBBLE) == EFFECT.BUBBLE) {
            Update_Bubble();
        }

        if((effect & EFFECT.SWELL) == EFFECT.SWELL) {
            Update_Swell();
        }

        cntEff += Time.deltaTime;

        if(objImage != null && objImage.activeSelf) {
            // Keeps the image at its texture's aspect ratio, e.g. a 400-unit-wide image of a
            // 512x256 texture gets a minHeight of 200.
            cmpLayElm.minHeight = cmpTraImg.sizeDelta.x * sizeTextureH / sizeTextureW;
        }
    }

    void Update_Swing()
    {
        // Rotates the panel by up to ±1 degree about z, with a period of 2π/4, about 1.57 seconds;
        // this overwrites any rotation the panel had.
        float theta = Mathf.Sin(cntEff * 4f);
        objPanel.transform.eulerAngles = new Vector3(0f, 0f, theta);
    }

    void Update_Bubble()
    {
        // Width and height move ±1% a quarter cycle apart (sin against cos), so the panel wobbles
        // with a period of about 2.09 seconds.
        float bubbleW = 1f + (Mathf.Sin(cntEff * 3f) * 0.01f);
        float bubbleH = 1f + (Mathf.Cos(cntEff * 3f) * 0.01f);

        cmpTraPnl.localScale = new Vector3(defaultScale.x * bubbleW, defaultScale.y * bubbleH, 1f);
    }

    void Update_Swell()
    {
        // Unlike Bubble, both axes use the same sine, so the panel grows and shrinks evenly by
        // ±1%.
        float swellW = 1f + (Mathf.Sin(cntEff * 3f) * 0.01f);
        float swellH = 1f + (Mathf.Sin(cntEff * 3f) * 0.01f);

        cmpTraPnl.localScale = new Vector3(defaultScale.x * swellW, defaultScale.y * swellH, 1f);
    }

    void Update_FadeInPopup()
    {
        count += Time.deltaTime;

        float   scl;
        // On the frame the term is reached, count is clamped, INPUT starts, the cancel delay
        // restarts, and scl is exactly 1 so the final pose is exact.
        if(termFadeIn <= count) {
            count = termFadeIn;
            mode = MODE.INPUT;
            cancelCount = 0f;
            scl = 1f;
        } else {
            scl = count / termFadeIn;
        }

        if(imgFade != null) {
            imgFade.color = new Color(fadeColor.r, fadeColor.g, fadeColor.b, scl * 0.5f);
        }

        // SmoothStep gives an eased alpha from 0 to 1, while the backdrop alpha rises linearly to
        // 0.5.
        canGrp.alpha = Mathf.SmoothStep(0f, 1f, scl);

        // The scale is 1 − sin110° + sin(40°+70°·scl): 0.70 at scl 0, about 1.06 at scl ≈ 0.71
        // (angle 90°), and exactly 1 at scl 1, so the panel overshoots and settles. Only
        // defaultScale is written; Update's reset line passes it on to the panel.
        float xy = Mathf.Sin(Mathf.PI / 2f) - Mathf.Sin(Mathf.PI * 110f / 180f) + Mathf.Sin((40f + (70f * scl)) * Mathf.Deg2Rad);
        defaultScale = new Vector3(xy, xy, 0f);
    }

    void Update_FadeOutPopup()
    {
        count += Time.deltaTime;

        if(termFadeOut <= count) {
            count = termFadeOut;
            mode = MODE.STANDBY;
            // The object is deactivated before the branch, so the end of the fade takes effect
            // even when it is destroyed.
            gameObject.SetActive(false);

            if(withDestroy) {
                Destroy(gameObject);
            } else {
                mode = MODE.STANDBY;
                canGrp.alpha = 0f;
                gameObject.SetActive(false);
            }
            return;
        }

        // scl runs from 1 down to 0, so the popup curve plays backwards, swelling to about 1.06
        // and shrinking to 0.70 as alpha falls linearly.
        float scl = 1f - (count / termFadeOut);

        if(imgFade != null) {
            imgFade.color = new Color(fadeColor.r, fadeColor.g, fadeColor.b, scl * 0.5f);
        }

        canGrp.alpha = scl;

        float xy = Mathf.Sin(Mathf.PI / 2f) - Mathf.Sin(Mathf.PI * 110f / 180f) + Mathf.Sin((40f + (70f * scl)) * Mathf.Deg2Rad);
        defaultScale = new Vector3(xy, xy, 0f);
    }

    void Update_FadeInZoom()
    {
        count += Time.deltaTime;
        if(termFadeIn <= count) {
            count = termFadeIn;
            mode = MODE.INPUT;
            cancelCount = 0f;
        }

        float   scl = count / termFadeIn;

        if(imgFade != null) {
            imgFade.color = new Color(fadeColor.r, fadeColor.g, fadeColor.b, scl * 0.5f);
        }

        canGrp.alpha = Mathf.Lerp(0f, 1f, scl);

        // With the defaults the panel shrinks from 1.2 to 1.0 with easing while it becomes opaque.
        float tmp = Mathf.SmoothStep(ScaleFadeOut, ScaleFadeIn, scl);
        // The panel and defaultScale are written together so the reset in Update keeps this scale.
        cmpTraPnl.localScale = defaultScale = new Vector3(tmp, tmp, 1f);
    }

    void Update_FadeOutZoom()
    {
        count += Time.deltaTime;
        // Disable and Display preset count to the full term, so this branch runs on the next
        // Update and the fade ends in one frame.
        if(termFadeOut <= count) {
            count = termFadeOut;
            mode = MODE.STANDBY;
            gameObject.SetActive(false);

            if(withDestroy) {
                Destroy(gameObject);
            } else {
                mode = MODE.STANDBY;
                canGrp.alpha = 0;
                gameObject.SetActive(false);
            }
            return;
        }

        float   scl = count / termFadeOut;

        if(imgFade != null) {
            // The backdrop fades from 0.5 alpha to 0 while the panel grows from ScaleFadeIn to
            // ScaleFadeOut.
            imgFade.color = new Color(fadeColor.r, fadeColor.g, fadeColor.b, (1f - scl) * 0.5f);
        }

        canGrp.alpha = Mathf.Lerp(1f, 0f, scl);

        float   tmp = Mathf.SmoothStep(ScaleFadeIn, ScaleFadeOut, scl);
        cmpTraPnl.localScale = defaultScale = new Vector3(tmp, tmp, 1f);
    }

    /// <summary>
    /// Move, Rotate and Zoom share count and termTrans with each other and with the fades. Starting
    /// a new transform restarts the timer for every transform flag that is still set.
    /// </summary>
    void Update_Transform()
    {
        // The last Move, Rotate or Zoom call also sets termTrans, so that call's duration applies
        // to all active flags.
        count += Time.deltaTime;

        float   scl;
        // Flags are cleared on the last frame, after scl 1 has landed each channel exactly on its
        // target.
        if(termTrans <= count) {
            // A termTrans of 0 or less gives scl 1 on the first frame, so the transform snaps to
            // its target at once.
            scl = 1f;
        } else {
            scl = count / termTrans;
        }

        if((transMode & TRANS.MOVE) == TRANS.MOVE) {
            objPanel.transform.localPosition = Vector3.Lerp(posFr, posTo, scl);
        }

        if((transMode & TRANS.ROTATE) == TRANS.ROTATE) {
            // LerpAngle takes the shortest way round, e.g. from 350° to 10° it turns 20° through 0
            // rather than 340° backwards.
            objPanel.transform.localEulerAngles = new Vector3(
                Mathf.LerpAngle(angFr.x, angTo.x, scl),
                Mathf.LerpAngle(angFr.y, angTo.y, scl),
                Mathf.LerpAngle(angFr.z, angTo.z, scl));
        }

        if((transMode & TRANS.ZOOM) == TRANS.ZOOM) {
            // defaultScale follows the zoom so Update's per-frame reset and the idle effects keep
            // the zoomed size.
            objPanel.transform.localScale = defaultScale = Vector3.Lerp(sclFr, sclTo, scl);
        }

        if(1f <= scl) transMode = TRANS.NOP;
    }

    //--------------------------------------------------
    //  外部から利用する系

    public void Setup(string mes, params string[] btn)
    {
        // Any later call ignores mes and btn and only replays the fade-in with the rows already
        // built.
        if(isReady) {
            mode = MODE.FADE_IN;
            count = 0f;
            gameObject.SetActive(true);
            return;
        }

        objPanel = transform.Find("Panel").gameObject;

        if(doLocalize) {
            LocalizeTextComponent(gameObject, true);
        }

        // Per-button settings read from the spec; PLNumber and PLHeight are indexed by row, so the
        // spec may use at most 10 rows (p 0–9).
        ICON[]  icon = new ICON[btn.Length];
        bool[]  newLine = new bool[btn.Length];
        bool[]  invisivle = new bool[btn.Length];
        string[]    loc_btn = new string[btn.Length];
        int[]   PLNumber = new int[10];
        int[]   PLHeight = new int[10];

        int p = 0;
        // Each entry must be non-empty. A trailing "|" ends the row, and "(N)|" also sets that
        // row's height to N. A leading "{", "}", "@" or "#" picks the icon, and a trailing "_"
        // makes the button inert. E.g. "{Yes_(80)|" gives the label Yes, a left icon, no
        // interaction and a row height of 80.
        for(int i = 0; i < btn.Length; ++i) {
            PLNumber[p]++;

            // "-" is a separator that closes the current row; the second loop turns it into a
            // 10-unit spacer.
            if(btn[i] == "-") {
                newLine[i] = true;
                ++p;
            }

            // "|" is stripped before the prefix and "_" after it, so the "(N)" part must come just
            // before "|".
            if(btn[i][btn[i].Length - 1] == '|') {
                newLine[i] = true;
                btn[i] = btn[i].Substring(0, btn[i].Length - 1);
                string  str = MyText.GetInParenthesis(btn[i]);
                if(str != string.Empty) {
                    PLHeight[p] = int.Parse(str);
                    int idx = btn[i].LastIndexOf("(");
                    btn[i] = btn[i].Substring(0, idx);
                }
                ++p;
            }

            switch(btn[i][0]) {
                case '{':
                    icon[i] = ICON.LEFT;
                    btn[i] = btn[i].Substring(1, btn[i].Length - 1);
                    break;
                case '@':
                    icon[i] = ICON.CENTER;
                    btn[i] = btn[i].Substring(1, btn[i].Length - 1);
                    break;
                case '}':
                    icon[i] = ICON.RIGHT;
                    btn[i] = btn[i].Substring(1, btn[i].Length - 1);
                    break;
                case '#':
                    icon[i] = ICON.LEFT_RIGHT;
                    btn[i] = btn[i].Substring(1, btn[i].Length - 1);
                    break;
            }

            if(btn[i][btn[i].Length - 1] == '_') {
                invisivle[i] = true;
                btn[i] = btn[i].Substring(0, btn[i].Length - 1);
            }

            // Centre-icon buttons have their text removed, so only the others are translated, and
            // the key itself is used when no translation exists.
            if(icon[i] != ICON.CENTER) {
                loc_btn[i] = Localize.GetText(btn[i]);
                if(loc_btn[i] == string.Empty) {
                    loc_btn[i] = btn[i];
                }
            }
        }

        GameObject  objCaption = MyObject.GetChildFromAll(gameObject, "TextMessage");
        GameObject  objTexture = MyObject.GetChildFromAll(gameObject, "MainImage");

        // An empty message hides both the caption and the image; a "Texture:" prefix shows
        // Resources Texture/<rest> in MainImage instead of text.
        if(mes == string.Empty) {
            if(objCaption != null && removeNeedless) {
                objCaption.SetActive(false);
            }

            if(objTexture != null && removeNeedless) {
                objTexture.SetActive(false);
            }
        } else {
            string  head = string.Empty;
            if(8 <= mes.Length) {
                head = mes.Substring(0, 8);
            }

            if(head == "Texture:") {
                string  path_mes = "Texture/" + mes.Substring(8, mes.Length - 8);
                Texture2D tex = Resources.Load(path_mes) as Texture2D;
                objTexture.GetComponent<RawImage>().texture = tex;
                if(objCaption != null) {
                    objCaption.SetActive(false);
                }
            } else {
                objCaption.GetComponent<Text>().text = mes;
                if(objTexture != null) {
                    objTexture.SetActive(false);
                }
            }
        }

        p = 0;
        int bcnt = 0;
        int bsum = 0;

        // bsum numbers the real buttons across all rows, while bcnt is the position inside the
        // current row.
        for(int i = 0; i < btn.Length; ++ i) {
            GameObject  objPLine = MyObject.GetChildFromAll(gameObject, "PanelLine_" + p.ToString("00"));
            // A row with no matching PanelLine_pp object is skipped without counting its button.
            if(objPLine == null) {
                continue;
            }

            GameObject  objButtn = objPLine.transform.GetChild(0).gameObject;
            // The row's first child is a template: on the row's first button it is cloned
            // PLNumber−1 times and renamed, e.g. 3 buttons with bsum 0 give Button_00, Button_01
            // and Button_02.
            if(bcnt == 0) {
                if(0 < PLHeight[p]) {
                    LayoutElement   layEle = objPLine.GetComponent<LayoutElement>();
                    layEle.preferredHeight = PLHeight[p];
                }

                for(int c = 1; c < PLNumber[p]; ++c) {
                    GameObject  objClon = GameObject.Instantiate(objButtn);
                    objClon.name = "Button_" + (bsum + c).ToString("00");
                    objClon.transform.SetParent(objPLine.transform);
                    objClon.transform.localScale = Vector3.one;
                }

                objButtn.name = "Button_" + bsum.ToString("00");
            }

            GameObject  objMyButt = objPLine.transform.Find("Button_" + bsum.ToString("00")).gameObject;

            Button      cmpButton = objMyButt.GetComponent<Button>();
            // Each click reports the button's overall index as a string, "0" to "19"; a button
            // beyond index 19 gets no listener.
            switch(bsum) {
                case 0:
                    cmpButton.onClick.AddListener(delegate { OnCLick("0"); });
                    break;
                case 1:
                    cmpButton.onClick.AddListener(delegate { OnCLick("1"); });
                    break;
                case 2:
                    cmpButton.onClick.AddListener(delegate { OnCLick("2"); });
                    break;
                case 3:
                    cmpButton.onClick.AddListener(delegate { OnCLick("3"); });
                    break;
                case 4:
                    cmpButton.onClick.AddListener(delegate { OnCLick("4"); });
                    break;
                case 5:
                    cmpButton.onClick.AddListener(delegate { OnCLick("5"); });
                    break;
                case 6:
                    cmpButton.onClick.AddListener(delegate { OnCLick("6"); });
                    break;
                case 7:
                    cmpButton.onClick.AddListener(delegate { OnCLick("7"); });
                    break;
                case 8:
                    cmpButton.onClick.AddListener(delegate { OnCLick("8"); });
                    break;
                case 9:
                    cmpButton.onClick.AddListener(delegate { OnCLick("9"); });
                    break;
                case 10:
                    cmpButton.onClick.AddListener(delegate { OnCLick("10"); });
                    break;
                case 11:
                    cmpButton.onClick.AddListener(delegate { OnCLick("11"); });
                    break;
                case 12:
                    cmpButton.onClick.AddListener(delegate { OnCLick("12"); });
                    break;
                case 13:
                    cmpButton.onClick.AddListener(delegate { OnCLick("13"); });
                    break;
                case 14:
                    cmpButton.onClick.AddListener(delegate { OnCLick("14"); });
                    break;
                case 15:
                    cmpButton.onClick.AddListener(delegate { OnCLick("15"); });
                    break;
                case 16:
                    cmpButton.onClick.AddListener(delegate { OnCLick("16"); });
                    break;
                case 17:
                    cmpButton.onClick.AddListener(delegate { OnCLick("17"); });
                    break;
                case 18:
                    cmpButton.onClick.AddListener(delegate { OnCLick("18"); });
                    break;
                case 19:
                    cmpButton.onClick.AddListener(delegate { OnCLick("19"); });
                    break;
            }

            if(invisivle[i]) {
                cmpButton.interactable = false;
                // The button's Image is removed, so it shows only its text or icon and takes no
                // clicks.
                Destroy(objMyButt.GetComponent<Image>());
            }

            if(objMyButt.transform.Find("Text") == null) continue;

            // Separator: the template is removed and the row becomes a 10-unit spacer; bsum is not
            // advanced, so separators take no index.
            if(btn[i] == "-") {
                Destroy(objPLine.transform.GetChild(0).gameObject);
                LayoutElement   layEle = objPLine.GetComponent<LayoutElement>();
                layEle.preferredHeight = 10f;
                bcnt = 0;
                ++p;
            } else {
                Text    cmpText = objMyButt.transform.Find("Text").gameObject.GetComponent<Text>();
                if(icon[i] == ICON.CENTER) {
                    Destroy(cmpText.gameObject);
                } else {
                    cmpText.text = loc_btn[i];
                }

                if(icon[i] != ICON.NON) {
                    string  texstr = string.Empty;
                    Texture tex = null;
                    // The icon file under Texture/Button is chosen from the unlocalized key, so
                    // the icon does not depend on the language; unlisted keys use the key as the
                    // file name.
                    switch(btn[i]) {
                        case "HowToPlay": texstr = "Help"; break;
                        case "TorvirioReview": texstr = "Review"; break;
                        case "TorvirioCatalog": texstr = "Torvirio"; break;
                        case "Yes": texstr = "Yes"; break;
                        case "No": texstr = "No"; break;
                        case "Cancel": case "Close": texstr = "Back"; break;
                        case "Replay": case "Forward": texstr = "Forward"; break;
                        case "Reset": texstr = "Reset"; break;
                        case "Share": texstr = "Share(Android)"; break;
                        default: texstr = btn[i]; break;
                    }
                    if(texstr != string.Empty) {
                        tex = Resources.Load("Texture/Button/" + texstr) as Texture;
                    }

                    if(icon[i] == ICON.CENTER) {
                        AddIconCenter(objMyButt, tex);
                    }
                    if(icon[i] == ICON.LEFT || icon[i] == ICON.LEFT_RIGHT) {
                        AddIconLeft(objMyButt, tex);
                    }
                    if(icon[i] == ICON.RIGHT || icon[i] == ICON.LEFT_RIGHT) {
                        AddIconRight(objMyButt, tex);
                    }
                }

                if(newLine[i]) {
                    ++p;
                    bcnt = 0;
                } else {
                    ++bcnt;
                }

                ++bsum;
            }
        }

        if(removeNeedless) {
            // Rows are matched to PLNumber by their last two characters, so every PanelLine_ name
            // must end in two digits.
            GameObject[] allLines = MyObject.GetChildsFromAllContain(gameObject, "PanelLine_");
            foreach(GameObject objLine in allLines) {
                int bcntWork = int.Parse(objLine.name.Substring(objLine.name.Length - 2, 2));
                if(0 < PLNumber[bcntWork]) continue;
                objLine.SetActive(false);
                Destroy(objLine);
            }
        }

        mode = MODE.FADE_IN;
        count = 0f;
        // The fade-in starts on the next Update, and isReady makes later calls skip the build.
        isReady = true;

        lastLanguage = Localize.language;
    }

    /// <summary>
    /// SetParent keeps the world transform, so the local position and scale are reset after
    /// parenting. Sibling index 0 draws the icon under the button's other children.
    /// </summary>
    void AddIconCenter(GameObject objBtn, Texture tex)
    {
        GameObject  objIcn = Instantiate(Resources.Load("Menu/ButtonIcon/Icon")) as GameObject;
        objIcn.transform.SetParent(objBtn.transform);
        objIcn.transform.SetSiblingIndex(0);
        objIcn.name = "Icon";

        RectTransform transform = objIcn.GetComponent<RectTransform>();
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
        if(tex != null) objIcn.GetComponent<RawImage>().texture = tex;
    }

    void AddIconLeft(GameObject objBtn, Texture tex)
    {
        GameObject  objIcn = Instantiate(Resources.Load("Menu/ButtonIcon/IconL")) as GameObject;
        objIcn.transform.SetParent(objBtn.transform);
        objIcn.transform.SetSiblingIndex(0);
        objIcn.name = "IconL";

        RectTransform transform = objIcn.GetComponent<RectTransform>();
        // The prefab is placed 27.5 units along +x from the button's local origin.
        transform.localPosition = new Vector3(27.5f, 0f, 0f);
        transform.localScale = new Vector3(1f, 1f, 1f);
        if(tex != null) objIcn.GetComponent<RawImage>().texture = tex;
    }

    void AddIconRight(GameObject objBtn, Texture tex)
    {
        GameObject  objIcn = Instantiate(Resources.Load("Menu/ButtonIcon/IconR")) as GameObject;
        objIcn.transform.SetParent(objBtn.transform);
        objIcn.transform.SetSiblingIndex(0);
        objIcn.name = "IconR";

        RectTransform transform = objIcn.GetComponent<RectTransform>();
        // The prefab is placed 27.5 units along −x from the button's local origin.
        transform.localPosition = new Vector3(-27.5f, 0f, 0f);
        transform.localScale = new Vector3(1f, 1f, 1f);
        if(tex != null) objIcn.GetComponent<RawImage>().texture = tex;
    }

    /// <summary>
    /// Two uses. With flgRe false and a cache filled, it re-translates the cached Text components
    /// from their original labels and keeps the current text when a lookup is empty. Otherwise it
    /// walks every descendant of obj depth-first (not obj itself), recording each Text with its
    /// authored text and replacing that text with the translation when one is found.
    /// </summary>
    void LocalizeTextComponent(GameObject obj, bool flgRe)
    {
        if(0 < localizeText.Length && flgRe == false) {
            for(int i = 0; i < localizeText.Length; ++i) {
                string  str = Localize.GetText(localizeTextLabel[i]);
                if(str != string.Empty) {
                    localizeText[i].text = str;
                }
            }
            return;
        }

        if(obj.transform.childCount <= 0) {
            return;
        }

        for(int i = 0; i < obj.transform.childCount; ++i) {
            GameObject  objWork = obj.transform.GetChild(i).gameObject;
            Text    cmpText = objWork.GetComponent<Text>();
            if(cmpText != null) {
                string  name = Localize.GetText(cmpText.text);

                int     idx = localizeText.Length;
                Array.Resize(ref localizeText, idx + 1);
                localizeText[idx] = cmpText;
                Array.Resize(ref localizeTextLabel, idx + 1);
                localizeTextLabel[idx] = cmpText.text;

                if(name != string.Empty) {
                    cmpText.text = name;
                }
            }

            LocalizeTextComponent(objWork, true);
        }
    }

    public GameObject GetChildFromAll(string nam)
    {
        return MyObject.GetChildFromAll(this, nam);
    }

    /// <summary>
    /// The Vector2 becomes a local position with z 0.
    /// </summary>
    public void SetupPosition(Vector2 pos)
    {
        RectTransform   PanelRect = objPanel.GetComponent<RectTransform>();
        PanelRect.localPosition = pos;
    }

    public string MenuUpdate()
    {
        return MenuUpdate(string.Empty, null, false);
    }

    public string MenuUpdate(CornerButton cenBtn, bool flgSelCan)
    {
        return MenuUpdate(string.Empty, cenBtn, flgSelCan);
    }

    /// <summary>
    /// Call once per frame, because GetPushButton clears the press. A clicked button or "#Escape"
    /// comes first, then pushButton, then "Cancel" from the corner button. When flgSelCan is set,
    /// any non-empty result releases the corner button.
    /// </summary>
    public string MenuUpdate(string pushButton, CornerButton crnBtn, bool flgSelCan)
    {
        string  ret = GetPushButton();

        if(ret == string.Empty && pushButton != string.Empty) {
            ret = pushButton;
        }

        if(ret == string.Empty && crnBtn != null) {
            if(crnBtn.CallEveryCancelFrame(true)) {
                ret = "Cancel";
            }
        }

        if(crnBtn != null
        && ret != string.Empty
        && flgSelCan) {
            crnBtn.Release();
        }

        return ret;
    }

    public string GetPushButton()
    {
        string  ret = lastPushButton;
        lastPushButton = string.Empty;
 
        // In dialog mode a real press both returns and starts the fade-out; "#Escape" is decided
        // later and does not start it.
        if(dialogMode && ret != string.Empty) {
            FadeOut();
        }

        // Home, Escape or Menu count only when no press is pending and MUI.IsDialog is false.
        if(ret == string.Empty && MUI.IsDialog == false) {
            if(Input.GetKeyDown(KeyCode.Home) || Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu)) {
                ret = "#Escape";
            }
        }

        return ret;
    }

    public void OnCLick(string mes)
    {
        // Clicks during a fade or in standby are dropped, and a later click in the same frame
        // replaces an earlier one.
        if(mode != MODE.INPUT) return;

        if(cancelCount < SCREEN_CANCEL_DELAY && mes == "ScreenCancel") {
            return;
        }

        lastPushButton = mes;
    }

    public void OnValueChanged(float val)
    {
        if(mode != MODE.INPUT) return;
        lastValue = val;
    }

    public void FadeIn()
    {
        // The fade-in clears any stale press and shows every found MyButton.
        Fade(MODE.FADE_IN, termFadeIn);
        canGrp.alpha = 0f;
        lastPushButton = string.Empty;
        ButtonShowAll();
    }

    public void Display()   // フェードを介さない表示
    {
        // Passing 0 presets count to the full term, so the panel is fully shown on the next
        // Update.
        Fade(MODE.FADE_IN, 0f);
        canGrp.alpha = 0f;
        lastPushButton = string.Empty;
        ButtonShowAll();
    }

    public void FadeOut()
    {
        // Repeated calls during a fade-out, or calls while hidden, are ignored, so the fade is
        // never restarted.
        if(mode == MODE.STANDBY) return;
        if(mode == MODE.FADE_OUT) return;

        // Pulldowns are sent their click before the fade starts, so they are not left open under a
        // fading panel.
        ButtonPullupAll();
        Fade(MODE.FADE_OUT, termFadeOut);
        ButtonFadeOutAll();

        if(dialogMode) {
            // Game.touchLock is set to the fade-out length.
            Game.touchLock = termFadeOut;
        }
    }

    public void Disable()
    {
        // From standby it only deactivates; otherwise it runs a one-frame fade-out, so withDestroy
        // still decides whether the object is destroyed.
        if(mode == MODE.STANDBY) {
            gameObject.SetActive(false);
            return;
        }

        ButtonPullupAll();
        Fade(MODE.FADE_OUT, 0f);
        ButtonHideAll();
    }

    void Fade(MODE fadeMode, float trm)
    {
        mode = fadeMode;
        // trm is only checked against zero: a non-zero value starts at 0 and runs for termFadeIn
        // or termFadeOut, and zero starts at the end of that term.
        count = (trm == 0f) ? (mode == MODE.FADE_IN ? termFadeIn : termFadeOut) : 0f;
        gameObject.SetActive(true);

        // Re-localizes images and texts if the language changed while the panel was hidden, before
        // it shows again.
        if(mode == MODE.FADE_IN && lastLanguage != Localize.language) {
            ReAwake();
            ReStart();
        }
    }

    public void Move(Vector3 pos, float trm)
    {
        // Flags are ORed in, so a Move can overlap an ongoing Rotate or Zoom, but count restarts
        // for all of them.
        transMode |= TRANS.MOVE;

        count = 0f;
        termTrans = trm;

        posFr = objPanel.transform.localPosition;
        posTo = pos;
    }

    public void Rotate(Vector3 ang, float trm)
    {
        transMode |= TRANS.ROTATE;

        count = 0f;
        termTrans = trm;

        angFr = objPanel.transform.localEulerAngles;
        angTo = ang;
    }

    public void Zoom(Vector3 scl, float trm)
    {
        transMode |= TRANS.ZOOM;

        count = 0f;
        termTrans = trm;

        // The start scale is read from the live panel, so it may include the current Bubble or
        // Swell offset.
        sclFr = objPanel.transform.localScale;
        sclTo = scl;
    }

    void ButtonShowAll()
    {
        for(int i = 0; i < scrButton.Length; ++i) {
            if(scrButton[i] != null) {
                scrButton[i].Show();
            }
        }
    }

    void ButtonHideAll()
    {
        for(int i = 0; i < scrButton.Length; ++i) {
            if(scrButton[i] != null) {
                scrButton[i].Hide();
            }
        }
    }

    void ButtonFadeOutAll()
    {
        for(int i = 0; i < scrButton.Length; ++i) {
            if(scrButton[i] != null) {
                scrButton[i].FadeOut();
            }
        }
    }

    /// <summary>
    /// Sends OnCLick("MyPulldown") to each pulldown MyButton whose isOn is set.
    /// </summary>
    void ButtonPullupAll()
    {
        for(int i = 0; i < scrButton.Length; ++i) {
            if(scrButton[i] == null) continue;
            if(scrButton[i].type == MyButton.TYPE.PULLDOWN && scrButton[i].isOn) {
                scrButton[i].OnCLick("MyPulldown");
            }
        }
    }
}
