/*
 * Draws the flat part of a guide step: the chapter's unit or building picture, the localized step
 * text, the matching info screen, and back/enter buttons that depend on the step's place in the
 * chapter. For 3D steps it also fills the green and red unit icons and a damage matrix for the
 * chapter unit, dimming matrix icons that come after that unit's entry. BattleGuide calls
 * InitButtons once and then Refresh on every step change.
 */
using System;
using drataVio.core;
using drataVio.models;
using scene;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.battleGuide
{
    public class BattleGuideContent2D : MonoBehaviour
    {
        #pragma warning disable 649
        [SerializeField]
        Image currentUnit;
        [SerializeField]
        Image currentBuilding;
        [SerializeField]
        Image leftIcon;
        [SerializeField]
        Image rightIcon;
        [SerializeField]
        Text text;
        [SerializeField]
        DamageMatrix damageMatrix;
        [SerializeField]
        CanvasGroup[] damageIcons;
        [SerializeField]
        Button enterButton;
        [SerializeField]
        Button backButton;
        [SerializeField]
        GameObject center;
        [SerializeField]
        BattleGuideScreens guideScreens;
        #pragma warning restore 649

        /// <summary>
        /// Each click passes its own button to the callback so the owner can disable it while
        /// refreshing.
        /// </summary>
        public void InitButtons(Action<Button> enterAction, Action<Button> backAction)
        {
            enterButton.onClick.AddListener(() => enterAction(enterButton));
            backButton.onClick.AddListener(() => backAction(backButton));
        }

        public void Refresh(BattleGuideScenario.Chapter chapter, BattleGuideScenario.Chapter.Step chapterStep)
        {
            currentUnit.SetActive(false);
            currentBuilding.SetActive(false);
            center.SetActive(chapterStep.Is3D);

            // Step is a struct, so IndexOf matches by field values and returns the first equal
            // step. Back shows from index 1 and enter up to the second-to-last step, so a one-step
            // chapter shows neither.
            var index = Array.IndexOf(chapter.steps, chapterStep);
            backButton.SetActive(index > 0);
            enterButton.SetActive(index < chapter.steps.Length - 1);
            switch (chapter.clazz)
            {
                case "unit":
                    currentUnit.SetActive(true);
                    currentUnit.sprite = ResourceHolder.unitsNamed[chapter.type];
                    if (chapterStep.Is3D) RefreshForUnits(chapter.type, chapterStep);
                    break;
                case "building":
                    currentBuilding.SetActive(true);
                    currentBuilding.sprite = ResourceHolder.buildingsNamed[chapter.type];
                    break;
                default:
                    // Only the "unit" and "building" classes are handled; any other class throws.
                    throw new ArgumentOutOfRangeException();
            }

            text.text = Models.i18n.Get(chapterStep.text);

            // The screen name is null on 3D steps, which leaves every screen hidden.
            guideScreens.Refresh(chapterStep.screen);
        }

        void RefreshForUnits(String chapterUnit, BattleGuideScenario.Chapter.Step step)
        {
            // Update Unit Damage Icons
            leftIcon.sprite = ResourceHolder.unitIconsGreenNamed[step.GetUnit().type];
            rightIcon.sprite = ResourceHolder.unitIconsRedNamed[step.GetEnemy().type];
            damageMatrix.ShowWith(Models.con.units[chapterUnit]);
            bool highlight = false;
            // Icons up to and including the chapter unit's entry stay fully opaque and later ones
            // get 0.25 alpha; e.g. a match at index 2 leaves 0 to 2 at 1 and 3 onward at 0.25.
            // damageMatrix.icons needs at least as many entries as damageIcons.
            for (int i = 0; i < damageIcons.Length; i++)
            {
                damageIcons[i].alpha = highlight ? 0.25f : 1f;
                if (damageMatrix.icons[i].unitType == chapterUnit)
                    highlight = true;
            }
        }
    }
}
