/*
 * Provides a single dialog host with two panels. The message panel shows a header, text, an accept
 * button and an optional decline button. Accept hides the panel and then runs `actionApply`. The
 * legal panel is reused for the terms agreement and for the ad-consent prompt by rebinding its
 * buttons and text each time. After `NewVersionAvailable` runs, `lastMessage` locks the message
 * panel, so further `Create` and `Hide` calls return early. Accepting the legal screen stores the
 * agreement in PlayerPrefs and, if `Admob` has not yet checked consent, opens the consent screen
 * in the same panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using JalleLix.GoogleFirebase;

public class MESSAGE : MonoBehaviour
{
    /// <summary>
    /// Describes one dialog: a null header shows "MESSAGE", and a null `actionDecline` hides the
    /// decline button.
    /// </summary>
    public class MessageContainer
    {
        public string textMessage;
        public string textHeader;
        public UnityAction actionApply;
        public UnityAction actionDecline;
    }

    private static MESSAGE _main = null;

	[Header("REGULAR")]
	[SerializeField]
	private GameObject pnlMain;
	[SerializeField]
	private Button btnAccept;
	[SerializeField]
	private Button btnDecline;
	[SerializeField]
	private Text txtHeader;
	[SerializeField]
	private Text txtMessage;
	private bool msgExit = false;
	/// <summary>
	/// Once set by `NewVersionAvailable`, nothing in this class clears it, so that message stays on
	/// screen.
	/// </summary>
	private bool lastMessage = false;

	[Header("PRIVACY & CONSENT")]
	[SerializeField]
	private string urlPrivacyPolicy;
	[SerializeField]
	private string urlTermsOfUse;
	[SerializeField]
	private GameObject pnlLegal;
	[SerializeField]
	private Button btnPrivacyPolicy;
	[SerializeField]
	private Button btnTermsOfUse;
	[SerializeField]
	private Button btnLegalAccept;
	[SerializeField]
	private Button btnLegalDecline;
    [SerializeField]
    private Text txtLegalHeader;
    [SerializeField]
    private Text txtLegalMessage;
	/// <summary>
	/// The "legal reset" debug action in CORE deletes this key.
	/// </summary>
	private const string keyLegalAgreement = "LegalAgreement";

	public static MESSAGE main
    {
        get
        {
            return _main;
        }
    }

    private void Awake ()
    {
        if (!_main) {
			_main = this;
		}
        else 
        {
            Destroy (this);
        }
    }

    private void Create(MessageContainer message)
	{
		// While the update notice is locked on screen, new messages are ignored rather than
		// replacing it.
		if (lastMessage) {
			return;
		}

		btnAccept.gameObject.SetActive (true);
		btnAccept.onClick.RemoveAllListeners();
		btnAccept.onClick.AddListener(() => {
			// Hides first, so an action that opens another message is not closed by this listener
			// afterwards.
			Hide();
			if(message.actionApply != null)
			{
				message.actionApply();
			}
		});
		// Decline listeners are replaced only when a decline action exists; otherwise the button
		// is hidden and its old listener cannot fire.
		btnDecline.gameObject.SetActive (message.actionDecline != null);

		if(message.actionDecline != null)
		{
			btnDecline.onClick.RemoveAllListeners();
			btnDecline.onClick.AddListener(() => {
				Hide();
				message.actionDecline();
			});
		}

		txtHeader.text = message.textHeader != null ? message.textHeader : "MESSAGE";
		txtMessage.text = message.textMessage;

		pnlMain.SetActive (true);
	}

	public static void Show(MessageContainer message)
	{
        if (!main)
        {
            return;
        }

		main.Create(message);
	}

	public static void Hide()
	{
        if (!main)
        {
            return;
        }

		if (main.lastMessage) {
			return;
		}

		main.pnlMain.SetActive(false);
	}

	/// <summary>
	/// Acts as a toggle: the first call shows the quit prompt and the next one closes it. Declining
	/// clears the flag, and accepting quits. This method reads `main` without a null check.
	/// </summary>
	public static void MsgExit()
	{
		if (!main.msgExit) {
			main.msgExit = true;
			Show (new MessageContainer()
			{
				textMessage = "Close the game?",
				actionApply = Application.Quit,
				actionDecline = () => main.msgExit = false
			});
		} else {
			Hide ();
			main.msgExit = false;
		}
	}

	public static void NewVersionAvailable()
	{
        if (!main)
        {
            return;
        }

        main.Create(new MessageContainer()
	    {
	        textHeader = "New version",
		    textMessage = "New version is live now,\nupdate game and continue. Thanks!",
		    actionApply = RateSystem.OpenAppInMarket
	    });
	    // Set after `Create` so that this message itself gets through. From then on `Hide` returns
	    // early, so accept opens the store page while the panel stays open.
	    main.lastMessage = true;
	}

	/// <summary>
	/// If LegalAgreement is confirmed, returns true; else false;
	/// </summary>
	public static bool IsLegalAgreementConfirmed
	{
		get
		{
			// A missing key reads as 0, so the agreement counts as unconfirmed on first launch and
			// after "legal reset".
			return PlayerPrefs.GetInt(keyLegalAgreement) == 1;
		}

		private set
		{
			PlayerPrefs.SetInt(keyLegalAgreement, (value ? 1 : 0));
		}
	}

	public static void ShowLegalAgreement()
	{
        if (!main)
        {
            return;
        }

		main.showLegalAgreement();
        Debug.LogWarning("admob CheckAutoInit");
    }

	public static void ShowConsentAgreement()
	{
        if (!main)
        {
            return;
        }

        main.showConsentAgreement();
	}

	public static void OpenPrivacyPolicy()
	{	
        if (!main)
        {
            return;
        }

        Application.OpenURL(main.urlPrivacyPolicy);
	}

	public static void OpenTermsOfUse()
	{
        if (!main)
        {
            return;
        }

        Application.OpenURL(main.urlTermsOfUse);
	}

	private void showLegalAgreement()
	{
		pnlLegal.SetActive(true);

		btnPrivacyPolicy.onClick.RemoveAllListeners();
		btnPrivacyPolicy.onClick.AddListener(OpenPrivacyPolicy);

		btnTermsOfUse.onClick.RemoveAllListeners();
		btnTermsOfUse.onClick.AddListener(OpenTermsOfUse);

		btnLegalAccept.onClick.RemoveAllListeners();
		btnLegalAccept.onClick.AddListener(() => {
			pnlLegal.SetActive(false);

			// The consent screen opens in the same panel right after it was hidden, and the
			// agreement is saved either way.
			if (!Admob.IsCheckedForNonPersonalizedAds)
			{
				ShowConsentAgreement();
			}

			IsLegalAgreementConfirmed = true;
		});

		// The terms screen has no decline option; `showConsentAgreement` shows the decline button
		// again.
		btnLegalDecline.gameObject.SetActive(false);

        //text
        txtLegalHeader.text = "READY TO PLAY?";
        txtLegalMessage.text = "PLEASE ACCEPT OUR TERMS OF USE, WHICH  DESCRIBE THE RULES " +
        "AND CONDITIONS THAT APPLY TO YOU WHEN YOU PLAY THE GAME. PLEASE ALSO CHECK OUR PRIVACY POLICY. " +
        "WE VALUE BEING TRANSPARENT ABOUT HOW WE COLLECT AND USE YOUR PERSONAL DATA. THANKS!";
    }

	private void showConsentAgreement()
	{
		pnlLegal.SetActive(true);

		btnPrivacyPolicy.onClick.RemoveAllListeners();
		btnPrivacyPolicy.onClick.AddListener(OpenPrivacyPolicy);

		btnTermsOfUse.onClick.RemoveAllListeners();
		btnTermsOfUse.onClick.AddListener(OpenTermsOfUse);

		btnLegalAccept.onClick.RemoveAllListeners();
		btnLegalAccept.onClick.AddListener(() => {
			pnlLegal.SetActive(false);

			// Accept passes true and decline passes false to `AdmobAd.PersonilizedAds`; both
			// buttons close the panel first.
			AdmobAd.PersonilizedAds(true);
		});

		btnLegalDecline.onClick.RemoveAllListeners();
		btnLegalDecline.onClick.AddListener(() => {
			pnlLegal.SetActive(false);

			AdmobAd.PersonilizedAds(false);
		});

        btnLegalDecline.gameObject.SetActive(true);

        //text
        txtLegalHeader.text = "IMPROVE YOUR EXPIRIENCE";
        txtLegalMessage.text = "WE ARE AIMING TO MAKE \nYOUR EXPERIENCE BETTER\n\n\t\t\nTO DO THIS, " +
        "WE MAY GATHER ADDITIONAL DATA ABOUT YOUR DEVICE AND SHARE IT WITH OUR " +
        "PARTNERS. YOU MAY OPT-OUT AT ANY TIME";
    }
}
