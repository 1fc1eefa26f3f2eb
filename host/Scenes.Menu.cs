// Scenes "loadingFirst" (the objects kept for the whole run) and "menu".
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// DataManager and EventManager share one object (DataManager keeps it with DontDestroyOnLoad, so the
    /// event bus lives as long); InappController keeps its own.
    /// </summary>
    static void BuildLoadingFirst()
    {
        GameObject data = Go("DataManager");
        Add<DataManager>(data, "_dialogLoading", busy);
        data.AddComponent<EventManager>();
        Go("InappController").AddComponent<InappController>();
    }

    static void BuildMenu()
    {
        MainCamera();
        GameObject canvas = UiRoot("Canvas");
        GameObject menu = Go("SceneMenu", canvas);
        Btn("BtnStart", menu, 0, -100);
        GameObject music = Btn("BtnMusic", menu, -560, 300);
        GameObject musicX = Img("MusicX", music).gameObject;
        GameObject sound = Btn("BtnSound", menu, -440, 300);
        GameObject soundX = Img("SoundX", sound).gameObject;
        GameObject loginButton = Btn("BtnLogin", menu, 560, 300);

        GameObject dialog = Go("LoginDialog", canvas, active: false);
        GameObject loading = Img("LoginLoading", dialog, active: false).gameObject;
        Image logo = Img("LogoGoogle", dialog, -150, 60);
        GameObject google = Btn("BtnGoogle", dialog, -150, -40);
        Btn("BtnFacebook", dialog, 150, -40);
        Btn("BtnGuest", dialog, 0, -140);
        Btn("BtnCloseLogin", dialog, 300, 160);
        Add<SocialLoginController>(dialog,
            "_loadingDialog", loading,
            "logoGoogle", logo,
            "titleGoogle", Tmp("TitleGoogle", dialog),
            "desGoogle", Tmp("DesGoogle", dialog),
            "GoogleBtn", google,
            "logoGoogleSprites", new[] { Spr("logo_google"), Spr("logo_google_off") },
            "btnGoogleSprites", new[] { Spr("btn_google"), Spr("btn_google_off") });

        Add<SceneMenu>(menu, "musicX", musicX, "soundX", soundX, "_loginDialog", dialog, "_loginButton", loginButton);
    }
}
