/*
 * Controls which main HUD panels are visible through a bit-flag set, and prepares the bottom
 * panels for the intro. Show is where every panel is toggled and the set is recorded, so current
 * reflects the last Show call. PrepareForIntro calls Show first, then hides or restores the
 * intro-sensitive children.
 */
using UnityEngine;

using drataVio.core;

using prefabs;


namespace drataVio.scene.ui {
  /// <summary>
  /// Each member is a separate bit, so parts combine with |, and NONE is the empty set.
  /// </summary>
  public enum HUDPart {
    NONE = 0,

    TOP_LEFT = 1 << 0,
    TOP_RIGHT = 1 << 1, // town: CATTLE, GOLD, FUR, WOOD

    MIDDLE_LEFT = 1 << 2, // town: RECRUIT, GROUP

    BOTTOM_LEFT = 1 << 3, // town: BUILD, NEXT-LIST
    BOTTOM_RIGHT = 1 << 4, // town: MAP

    BUILDING_MENU = 1 << 5, // Click on building menu

    WEAPON_PROC_VIEW = 1 << 7,

    GW_COUNTDOWN = 1 << 12,

    GW_STANDINGS = 1 << 15, // GW
  }

  static class HUDPartExtensions {
    /// <summary>
    /// Returns true when p and f share any bit, so a combined f matches if any one of its parts is
    /// set. For example, STANDARD_VIEW (31) with BUILDING_MENU (32) gives 31 &amp; 32 = 0, which is
    /// false.
    /// </summary>
    public static bool Has(this HUDPart p, HUDPart f) {
      return (p & f) > 0;
    }
  }

  public class MainHUD : MonoBehaviour {
    /// <summary>
    /// Combines bits 1 through 16, the five corner and side panels, for a total of 31. The building
    /// menu and group-war panels are left out.
    /// </summary>
    public static readonly HUDPart STANDARD_VIEW =
        HUDPart.TOP_LEFT |
        HUDPart.TOP_RIGHT |
        HUDPart.MIDDLE_LEFT |
        HUDPart.BOTTOM_LEFT |
        HUDPart.BOTTOM_RIGHT;

    public HUDPart current {
      get {
        return _currentParts;
      }
    }

    public MainHudTopLeftController topLeft;
    public MainHudTopRightController topRight;

    public MainHudMiddleLeftController middleLeft;

    public MainHudBottomLeftController bottomLeft;
    public MainHudBottomRightController bottomRight;

    public BuildingMenu buildingMenu;

    public GroupWarCountdown gwCountdown;

    public GroupWarStandings gwStandings;

    public IntroOverlay introOverlayBuild;
    public IntroOverlay introOverlayMap;
    public IntroOverlay introOverlayLeft;
    public IntroOverlay introOverlayRecruit;

    private HUDPart _currentParts;

    /// <summary>
    /// Replaces the visible set rather than adding to it, so every panel whose bit is missing from
    /// parts is deactivated.
    /// </summary>
    public void Show(HUDPart parts) {
      topLeft.SetActive(parts.Has(HUDPart.TOP_LEFT));
      topRight.SetActive(parts.Has(HUDPart.TOP_RIGHT));
      middleLeft.SetActive(parts.Has(HUDPart.MIDDLE_LEFT));
      bottomLeft.SetActive(parts.Has(HUDPart.BOTTOM_LEFT));
      bottomRight.SetActive(parts.Has(HUDPart.BOTTOM_RIGHT));

      buildingMenu.SetActive(parts.Has(HUDPart.BUILDING_MENU));

      gwCountdown.SetActive(parts.Has(HUDPart.GW_COUNTDOWN));
      gwStandings.SetActive(parts.Has(HUDPart.GW_STANDINGS));

      _currentParts = parts;
    }

    public void ResetIntroOverlays() {
      introOverlayBuild.Disable();
      introOverlayMap.Disable();
      introOverlayLeft.Disable();
      introOverlayRecruit.Disable();
    }

    public void PrepareForIntro(bool introEnabled) {
      Show(introEnabled ? HUDPart.NONE : STANDARD_VIEW);
      if (introEnabled) {
        PrepareIntroComponents(bottomLeft.transform, true);
        PrepareIntroComponents(bottomRight.transform, true);
      } else {
        PrepareIntroComponents(bottomLeft.transform, false);
        PrepareIntroComponents(bottomRight.transform, false);
        ResetIntroOverlays();
      }
    }

    /// <summary>
    /// Checks only the direct children of parent. Those carrying DisableDuringIntro are hidden
    /// while the intro runs and shown otherwise.
    /// </summary>
    void PrepareIntroComponents(Transform parent, bool introActive) {
      foreach (Transform child in parent) {
        if (child.GetComponent<DisableDuringIntro>()) {
          child.gameObject.SetActive(!introActive);
        }
      }
    }
  }
}
