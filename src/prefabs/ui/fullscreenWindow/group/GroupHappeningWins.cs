/*
 * Shows a group's happeningWins count in its Text, formatted with N0 so digits are grouped by the
 * current culture.
 */
using drataVio.models.profiles;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.ui.fullscreenWindow.group
{
    public class GroupHappeningWins : MonoBehaviour
    {
        #pragma warning disable 649
        [SerializeField]
        Text ghWins;
        #pragma warning restore 649

        public void Init(IGroupProfileable group)
        {
            ghWins.text = group.happeningWins.ToString("N0");
        }
    }
}
