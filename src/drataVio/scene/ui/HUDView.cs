/*
 * Enumerates the HUD views and where the map toggle button leads.
 */
namespace drataVio.scene.ui {
  public enum HUDView {
    START,
    PLAY,
    EXIT_TOWN,
    MAIN,
    DEFENSE
  }

  public enum ToggleMapButtonTarget {
    TOWN,
    MAP
  }
}
