/*
 * Holds the static info screens of the battle guide and shows the one named by the current step.
 * Awake fills their fixed content once: damage matrices for assault and recon, booster hint texts,
 * the skins shop button and the med-evac text.
 */
using System.Linq;
using drataVio;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.battleGuide
{
    public class BattleGuideScreens : MonoBehaviour
    {
        #pragma warning disable 649
        [SerializeField]
        GameObject[] guideScreens;
        [SerializeField]
        DamageMatrix matrixForAssault;
        [SerializeField]
        DamageMatrix matrixForRecon;
        [SerializeField]
        Text[] boosterHints;
        [SerializeField]
        Button shopSkinsButton;
        [SerializeField]
        Text medEvac;
        #pragma warning restore 649


        GameObject _currentGuideScreen;

        void Awake()
        {
            matrixForAssault.ShowWith(Models.con.units["assault"]);
            matrixForRecon.ShowWith(Models.con.units["recon"]);
            InitBoosterInfo();
            shopSkinsButton.onClick.AddListener(() =>
            {
                Fullscreen.Show<Shop>(p => p.ShowPage("shop_skins"));
            });

            medEvac.text = Models.i18n.Get("battle.result.medEvac.text",
                "num", 40.ToString("N0").Color("#01ADEF"));
        }

        public void Refresh(string chapterStepGuideScreen)
        {
            // The previous screen is hidden first, so a null name on a 3D step leaves none
            // visible; an unknown name makes First throw.
            if (_currentGuideScreen != null) _currentGuideScreen.SetActive(false);
            if (chapterStepGuideScreen == null) return;
            _currentGuideScreen = guideScreens.First(e => e.name == chapterStepGuideScreen);
            _currentGuideScreen.SetActive(true);
        }

        void InitBoosterInfo()
        {
            foreach (var boosterHint in boosterHints)
            {
                // Each hint's GameObject name is the booster key, used both for the item lookup
                // and for the i18n key booster_<name>_short; the first effect's value fills the
                // bonus, and First throws if there are no effects.
                var boosterItem = Models.con.boosterItems[boosterHint.name];
                boosterHint.text = Models.i18n.Get("booster_" + boosterHint.name + "_short",
                    "bonus", boosterItem.effects.First().Value);
            }
        }
    }
}
