/*
 * A star-rating prompt that moves its panel onto a shared canvas, pauses time, fills its texts and
 * resets all stars to inactive on Start. Pointer down and drag turn the cursor's horizontal
 * position into a fraction of the panel's padded width and light one to five stars. Rate reports
 * success for a rating of 0 or above 3, then Close resumes time and destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class StarsPointer : MonoBehaviour, IDragHandler, IPointerDownHandler
{
    public int stars = 0;
    float fillAmount;
    
    public RectTransform rectPanel;
    Vector2 localCursor;
    
    public Sprite _active;
    public Sprite _inActive;

    public Image[] _stars;

    public Button _buttonClose;
    public Button _buttonRate;

    public RectTransform _panelMain;
    public HorizontalLayoutGroup _layoutGroup;

    public Image _imgIcon;

    public Text _txtTitle;
    public Text _txtMessage;

    public Text _txtClose;
    public Text _txtRate;
    
	// Use this for initialization
	void Start () {
		InitRate();
        InitUI();
    }

    private void InitRate()
    {
        _panelMain.SetParent(AdmobBannerSpace.main.CANVAS.GetComponent<RectTransform>());
        _panelMain.localPosition = Vector3.zero;
        _panelMain.localScale = new Vector3(1, 1, 1);
        _panelMain.anchoredPosition = Vector2.zero;
        _panelMain.sizeDelta = Vector2.zero;
        _panelMain.SetAsLastSibling();

        _buttonClose.onClick.AddListener(() => { Close(); });
        _buttonRate.onClick.AddListener(() => { Rate(); });

        // Pauses game time while the prompt is open; Close sets it back to 1.
        Time.timeScale = 0;
        
        foreach (var t in _stars)
        {
            t.sprite = _inActive;
        }
    }

    public void OnPointerDown(PointerEventData data)
    {
        CalculateAmount(data);
    }

    public void OnDrag(PointerEventData data)
    {
        CalculateAmount(data);
    }

    private void CalculateAmount(PointerEventData data)
    {
        // Ignores the event when the screen point cannot be mapped onto the panel's plane.
        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(rectPanel, data.position, data.pressEventCamera, out localCursor)) return;

        // Shifts the x coordinate by half the width and divides by the width inside the padding;
        // e.g. width 500, padding 50 and 50, cursor x 0 gives (250 + 0 - 50) / 400 = 0.5, which is
        // three stars.
        fillAmount = ((rectPanel.rect.width / 2) + (localCursor.x - _layoutGroup.padding.left)) /
                     (rectPanel.rect.width - (_layoutGroup.padding.left + _layoutGroup.padding.right));
        // Each star covers a fifth of the range; a fraction below 0 or at or above 1 matches no
        // band and leaves the rating unchanged.
        for (var i = 0; i < 5; i++)
        {
            if (fillAmount >= i / 5f && fillAmount < (i + 1) / 5f)
            {
                stars = i + 1;

                for (var x = 0; x < 5; x++)
                {
                    _stars[x].sprite = x < stars ? _active : _inActive;
                }
            }
            else
            {
                continue;
            }
            break;
        }
    }

    private void InitUI()
    {
        _imgIcon.sprite = VersionController.AppIcon;
        _txtTitle.text = RateSystem.title;
        _txtMessage.text = RateSystem.message;
        _txtClose.text = RateSystem.textButtonlater;
        _txtRate.text = RateSystem.textButtonNow;
    }

    private void Close()
    {
        // Gameplay goes on once the prompt closes.
        Time.timeScale = 1;
        Destroy(_panelMain.gameObject);
    }

    private void Rate()
    {
        // A value of 0 means no star was chosen.
        if (stars > 3 || stars == 0)
        {
           RateSystem.RatedSuccessful();
        }

        Close();
    }
}
