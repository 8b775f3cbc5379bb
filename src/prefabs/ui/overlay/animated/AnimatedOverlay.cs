using System.Collections;
using drataVio.core.actions;
using models.types;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.ui.overlay.animated
{
    /// <summary>
    /// Full-screen overlay showing a Content: the caption and description fade in, then each item
    /// scales up, counts up its charges and flies to its waypoint target. Shown only through the
    /// static Show calls, on the one instance in the scene.
    /// </summary>
    public class AnimatedOverlay : MonoBehaviour
    {
        public const float FADE = 0.3f;
        public const float SHOW = 1f;

        public Image background;
        public Text caption;
        public Text description;
        public Image itemImage;
        public Text itemCharges;
        /// <summary>
        /// Indexed by Waypoint.Target.
        /// </summary>
        public Transform[] targets;

        private static AnimatedOverlay _instance;

        private void Awake()
        {
            _instance = this;
            gameObject.SetActive(false);
        }

        public static void Show(ConsumeInventoryItem.Result consumed)
        {
            _instance.Show(Content.For(consumed));
        }

        public static void Show(Reward reward)
        {
            _instance.Show(Content.For(reward));
        }

        private void Show(Content content)
        {
            gameObject.SetActive(true);
            StartCoroutine(Run(content));
        }

        private IEnumerator Run(Content content)
        {
            caption.text = content.caption;
            description.text = content.description;
            itemImage.SetActive(false);
            yield return Tools.FadeAlpha(background, 0f, 1f, FADE);
            foreach (var item in content.animatedItems)
            {
                itemImage.sprite = item.sprite;
                itemCharges.text = "";
                itemImage.transform.localPosition = Vector3.zero;
                itemImage.SetActive(true);
                yield return Tools.FadeScale(itemImage.transform, 0f, 1f, FADE);
                yield return Tools.CountUp(itemCharges, 0, item.charges, SHOW, v => v.ToString("N0"));
                yield return Tools.Wait(FADE);
                yield return Tools.MoveTo(itemImage.transform, targets[(int)item.target].position, SHOW);
                itemImage.SetActive(false);
            }
            yield return Tools.FadeAlpha(background, 1f, 0f, FADE);
            gameObject.SetActive(false);
        }
    }
}
