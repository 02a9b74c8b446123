/*
 * Sets the reward button up for a RewardRegularState: OFF greys it out and makes it
 * non-interactable, while WATCH and CLAIM enable it in the active colour, and each state gets its
 * own localised label.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

/// <summary>
/// The reward panel's button, set up for its state.
/// </summary>
public class RewardsRegularContent : MonoBehaviour
{
    public Button buttonClaim;
    public Text textButton;
    public Image imageButton;
    public Color colorActive = Color.white;
    public Color colorInactive = new Color(0.5f, 0.5f, 0.5f);

    public void Activate(RewardRegularState state)
    {
        buttonClaim.interactable = state != RewardRegularState.OFF;
        imageButton.color = state == RewardRegularState.OFF ? colorInactive : colorActive;
        switch (state)
        {
            case RewardRegularState.WATCH: textButton.text = ScriptLocalization.rewardVideoAdRewards; break;
            // OFF is labelled with the loading term.
            case RewardRegularState.OFF: textButton.text = ScriptLocalization.rewardLoading; break;
            case RewardRegularState.CLAIM: textButton.text = ScriptLocalization.rewardClaim; break;
        }
    }
}
