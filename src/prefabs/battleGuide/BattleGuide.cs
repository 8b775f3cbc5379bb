/*
 * Full-screen guide window that walks through one chapter of BattleGuideScenario step by step.
 * ShowUnitChapter or ShowBuildingChapter picks the chapter and resets the step to 0. The enter and
 * back buttons wired in Awake move the step by one. Refresh then hands the current step to the 2D
 * content and, for steps with a unit pair, to the 3D battle scene. ShowForIntro opens the window
 * on the trooper chapter and returns a promise that Hide resolves when the window closes.
 */
using drataVio.core;
using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.battleGuide
{
    public class BattleGuide : FullscreenWindow
    {
        #pragma warning disable 649
        [SerializeField]
        BattleGuideContent2D content2D;
        [SerializeField]
        BattleGuideContent3D content3D;
        [SerializeField]
        Button closeButton;
        #pragma warning restore 649

        BattleGuideScenario.Chapter _currentChapter;
        int _currentChapterStep;

        /// <summary>
        /// Static and shared across instances; each ShowForIntro call replaces whatever promise is
        /// pending.
        /// </summary>
        static Promise _introPromise;

        void Awake()
        {
            content2D.InitButtons(OnEnterClick, OnBackClick);
            closeButton.onClick.AddListener(
                () =>
                {
                    scene.audio.Sound.BUTTON.Play();
                    Hide();
                }
            );
        }

        public override void Hide()
        {
            // Resolving before base.Hide lets the ShowForIntro caller continue once the guide is
            // closed; clearing the field keeps later closes from resolving it again.
            if (_introPromise != null)
            {
                _introPromise.Resolve();
                _introPromise = null;
            }

            base.Hide();
        }

        public static IPromise ShowForIntro()
        {
            _introPromise = new Promise();
            Fullscreen.Show<BattleGuide>(p => p.ShowUnitChapter("trooper"));
            return _introPromise;
        }

        public void ShowUnitChapter(string unitType)
        {
            // Aliases such as trooper2 map to their chapter type; an unknown type yields null, and
            // FindChapter then throws because no chapter matches.
            unitType = BattleGuideUnit.FindTypeByOffenseAndDefense(unitType);
            _currentChapter = BattleGuideScenario.FindChapter(unitType);
            _currentChapterStep = 0;
            Refresh();
        }

        public void ShowBuildingChapter(string buildingType)
        {
            _currentChapter = BattleGuideScenario.FindChapter(buildingType);
            _currentChapterStep = 0;
            Refresh();
        }

        void OnEnterClick(Button button)
        {
            // The step stays within the chapter because the 2D content shows this button only
            // before the last step, and the back button only after the first.
            button.interactable = false;
            _currentChapterStep++;
            Refresh();
            button.interactable = true;
        }

        void OnBackClick(Button button)
        {
            button.interactable = false;
            _currentChapterStep--;
            Refresh();
            button.interactable = true;
        }

        void Refresh()
        {
            var state = _currentChapter.steps[_currentChapterStep];
            content2D.Refresh(_currentChapter, state);
            // GetUnit and GetEnemy throw on screen-only steps, so the 3D scene is refreshed only
            // when Is3D holds; otherwise it is just hidden.
            if (state.Is3D)
                content3D.Refresh(state);
            content3D.SetActive(state.Is3D);
        }
    }
}
