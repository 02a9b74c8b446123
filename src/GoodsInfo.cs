/*
 * A view for one shop entry. The setters write the name, the formatted amount and the price into
 * their Text fields. `AddSingleListener` wires the purchase button so that a click runs the given
 * action only when the paired OnDragButtonInScroll reports no drag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

[Serializable]
public class GoodsInfo : MonoBehaviour
{
    [SerializeField]
    private Text txtName;
    [SerializeField]
    private Text txtValue;
    [SerializeField]
    private Text txtPrice;
    [SerializeField]
    private Button btnPurchase;
    [SerializeField]
    private OnDragButtonInScroll onDragButtonInScroll;

    public void AddSingleListener (UnityAction call)
    {

        // Clears earlier listeners so that a reused entry runs only the newest action.
        btnPurchase.onClick.RemoveAllListeners();
        btnPurchase.onClick.AddListener(() => {
            if (!onDragButtonInScroll.IsDragged)
            {
                call();
            }
	        });
    }

    public void SetPrice (string value)
    {
        txtPrice.text = value;
    }

    public void SetName (string value)
    {
        txtName.text = value;
    }

    public void SetValue (int value)
    {
        // Uses grouping with at least one digit. For example, 1234567 becomes "1,234,567" (group
        // separator from the current culture) and 0 becomes "0".
        txtValue.text = value.ToString("###,###,##0");
    }
}
