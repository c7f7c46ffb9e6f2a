/*
 * One component shared by each button of the other-menu screen, with scene_name choosing both its
 * startup work and the scene that OnClick loads. The mail button hides its badge and requests the
 * mail list. The serial-code button holds the scroll view off-screen until the version check gives
 * a result. It may then remove itself and shift the buttons below it up, and it signals the mail
 * button through flagSetMenu. Only after that signal, and with more than zero mails, does the mail
 * button fill and show both mail badges.
 */
using UnityEngine;
using Sugoroku;
using Sugoroku.Api.Mail;

namespace Sugoroku.Etc.Widget
{
    public class EtcMenuButton : MonoBehaviour
    {
        /// <summary>
        /// Selects this button's behaviour and is the scene loaded on click.
        /// </summary>
        public string scene_name = string.Empty;
        private MailApiBroker mailApiBroker;
        /// <summary>
        /// Stays -1 until the mail badges have been filled, so they are filled at most once.
        /// </summary>
        private int flagSetBadgeMail = -1;
        /// <summary>
        /// Stays -1 until the menu layout is settled; it is public so the serial-code button can
        /// set it on the mail button too.
        /// </summary>
        public int flagSetMenu = -1;

        private GameObject BadgeMailCount;
        private UILabel cMailCount;

        /// <summary>
        /// Holds CountMail from the mail list request; it is set to -1 before the request is sent.
        /// </summary>
        private IMailListStrategy imailListStrategy;


        // Use this for initialization
        void Start()
        {
            Log.i("******************** EtcMenuButton Start() --- scene_name : " + scene_name);
            if (scene_name == "mail_menu")
            {
                BadgeMailCount = GameObject.Find("UI Root").transform.Find("Scroll View/EtcMenu/MailButton/Badge").gameObject;

                cMailCount = BadgeMailCount.transform.Find("Value").GetComponent<UILabel>();
                BadgeMailCount.gameObject.GetComponent<UI2DSprite>().alpha = 0;

                mailApiBroker = BadgeMailCount.AddComponent<MailApiBroker>();

                imailListStrategy = BadgeMailCount.AddComponent<MailListStrategy>();

                // The -1 start value fails Update's greater-than-zero test, so the badge stays
                // hidden until a positive count arrives.
                imailListStrategy.CountMail = -1;
                mailApiBroker.RequestMailList(imailListStrategy, 1);
            }
            if (scene_name == "serial_menu")
            {
                // The scroll view is held off to the left until Update finishes the layout and
                // moves it back.
                GameObject.Find("UI Root").transform.Find("Scroll View").gameObject.transform.localPosition = new Vector3(-700f, -60, 0f);
            }
        }

        // Update is called once per frame
        void Update()
        {
            // A result other than -1 means the version check has an answer; a result of 1 hides
            // the serial-code button.
            if (scene_name == "serial_menu" && flagSetMenu == -1 && AppVersionChecker.checkForVerUp(Sugoroku.Api.ApiBroker.LatestVersion) != -1)
            {
                int nVUpdateState = AppVersionChecker.checkForVerUp(Sugoroku.Api.ApiBroker.LatestVersion);
                if (nVUpdateState == 1)
                {
                    GameObject SerialObj = GameObject.Find("UI Root").transform.Find("Scroll View/EtcMenu/SerialCodeButton").gameObject;
                    SerialObj.SetActive(false);

                    // Each button below the hidden one moves up 120 units to close the gap it
                    // leaves.
                    SerialObj = GameObject.Find("UI Root").transform.Find("Scroll View/EtcMenu/CardBookButton").gameObject;
                    SerialObj.transform.localPosition = new Vector3(SerialObj.transform.localPosition.x,
                                                                    SerialObj.transform.localPosition.y + 120f, 0f);

                    SerialObj = GameObject.Find("UI Root").transform.Find("Scroll View/EtcMenu/ReviewButton").gameObject;
                    SerialObj.transform.localPosition = new Vector3(SerialObj.transform.localPosition.x,
                                                                    SerialObj.transform.localPosition.y + 120f, 0f);

                    SerialObj = GameObject.Find("UI Root").transform.Find("Scroll View/EtcMenu/OptionButton").gameObject;
                    SerialObj.transform.localPosition = new Vector3(SerialObj.transform.localPosition.x,
                                                                    SerialObj.transform.localPosition.y + 120f, 0f);

                    SerialObj = GameObject.Find("UI Root").transform.Find("Scroll View/EtcMenu/HelpButton").gameObject;
                    SerialObj.transform.localPosition = new Vector3(SerialObj.transform.localPosition.x,
                                                                    SerialObj.transform.localPosition.y + 120f, 0f);

                    SerialObj = GameObject.Find("UI Root").transform.Find("Scroll View/EtcMenu/ContactButton").gameObject;
                    SerialObj.transform.localPosition = new Vector3(SerialObj.transform.localPosition.x,
                                                                    SerialObj.transform.localPosition.y + 120f, 0f);

                    SerialObj = GameObject.Find("UI Root").transform.Find("Scroll View/EtcMenu/AgreementButton").gameObject;
                    SerialObj.transform.localPosition = new Vector3(SerialObj.transform.localPosition.x,
                                                                    SerialObj.transform.localPosition.y + 120f, 0f);

                    SerialObj = GameObject.Find("UI Root").transform.Find("Scroll View/EtcMenu/DeviceChangeButton").gameObject;
                    SerialObj.transform.localPosition = new Vector3(SerialObj.transform.localPosition.x,
                                                                    SerialObj.transform.localPosition.y + 120f, 0f);

                }

                GameObject.Find("UI Root").transform.Find("Scroll View").gameObject.transform.localPosition = new Vector3(0f, -60f, 0f);

                // Setting the flag on the mail button's component is what lets that button show
                // its badges.
                flagSetMenu = 1;
                GameObject.Find("UI Root").transform.Find("Scroll View/EtcMenu/MailButton")
                                                     .GetComponent<EtcMenuButton>().flagSetMenu = 1;
            }
            if (scene_name == "mail_menu" && flagSetBadgeMail == -1 && flagSetMenu == 1 && imailListStrategy.CountMail > 0)
            {
                GameObject BadgeMail = GameObject.Find("UI Root")
                                                .transform.Find("UnDestroyObjects/MainFooter/Base/Option/Badge").gameObject;

                UILabel cBadgeMail = BadgeMail.transform.Find("Value").GetComponent<UILabel>();
                // Counts above 50 show as "50+", so 51 gives "50+" and 50 gives "50"; the same
                // text goes to the menu badge and the footer badge.
                if (imailListStrategy.CountMail > 50)
                {
                    cMailCount.text = "50+";
                    cBadgeMail.text = "50+";
                }
                else
                {
                    cMailCount.text = imailListStrategy.CountMail.ToString();
                    cBadgeMail.text = imailListStrategy.CountMail.ToString();
                }
                BadgeMail.SetActive(true);
                BadgeMail.gameObject.GetComponent<UI2DSprite>().alpha = 255;

                BadgeMailCount.SetActive(true);
                BadgeMailCount.gameObject.GetComponent<UI2DSprite>().alpha = 255;

                flagSetBadgeMail = 1;
            }
        }

        public void OnClick()
        {
            SoundPlayer.playSoundSE(SoundDefine.SE.ButtonPush, true);

            // Before opening help, the return transit is set to etc_menu with the parameter
            // "Normal".
            if (scene_name == "help")
            {
                SceneTransit.SetNextTransit("etc_menu");
                SceneTransit.SetSceneParam("Normal");
            }

            SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel(scene_name, ConstManager.FADE_INOUT_SPD);
        }
    }
}
