/*
 * Animates a floating icon over a town building and, on click, collects that building's resource
 * into town storage. The resource name is read once in Awake from config keyed by buildingType.
 * "money" shrinks the icon and then runs TransferWares, while any other resource runs
 * UnloadTransport. Both paths stop early when storage is full, and both animate the stored gain
 * once the action finishes.
 */
using RSG;

using UnityEngine;

using drataVio.core;
using drataVio.models;

using scene.audio;



namespace drataVio.town {
  public class WaresIcon : MonoBehaviour {
    private static readonly Quaternion startRotation = Quaternion.Euler(-90, 0, 0);
    private static readonly Color greenColor = new Color32(74, 255, 33, 50);
    private static readonly Color redColor = new Color32(255, 0, 0, 50);

    public string buildingType;

    public Mesh greenMesh;
    public Mesh redMesh;

    public MeshFilter rotator;

    public float disappearDuration = 0.3f;

    public ParticleSystem haloGlow;
    public ParticleSystem wareRain;
    public AnimationCurve disappearCurve;

    public bool _isRotating = true;

    private string _resource;

    void Awake() {
      _resource = Models.con.buildings[buildingType].resource;
    }

    void Update() {
      if (!_isRotating) {
        return;
      }
      // Spins 100 degrees per second about local z, and bobs 0.05 units along z on a sine at 4.3
      // radians per second.
      rotator.transform.Rotate(0f, 0f, Time.deltaTime * 100);
      rotator.transform.localPosition = new Vector3(0f, 0f, Mathf.Sin(Time.time * 4.3f) * 0.05f);
    }

    /// <summary>
    /// Uses green below the maximum and red at or above it.
    /// </summary>
    public void AdjustColor(int resourceAmount, int resourceMax) {
      rotator.mesh = resourceAmount < resourceMax ? greenMesh : redMesh;
      haloGlow.startColor = resourceAmount < resourceMax ? greenColor : redColor;
    }

    /// <summary>
    /// A full building freezes the icon in its start pose, and any other level resumes spinning.
    /// </summary>
    public void AdjustRotation(Town.Building building) {
      if (building.wares >= building.maxWares) {
        _isRotating = false;
        rotator.transform.rotation = startRotation;
        rotator.transform.localPosition = Vector3.zero;
      } else {
        _isRotating = true;
      }
    }

    /// <summary>
    /// The effect is spawned at the icon's local pose, then reparented to the icon's parent with
    /// its world pose kept, so the icon's scaling does not affect it. It is destroyed after 1.5
    /// seconds.
    /// </summary>
    void PlayEffect() {
      var effect = Instantiate(wareRain, transform, false);
      effect.transform.SetParent(transform.parent, true);
      Destroy(effect.gameObject, 1.5f);
    }

    public void OnClick(Vector2 pos) {
      if (_resource == "money") {
        TransferWares(pos);
      } else {
        UnloadTransport(pos);
      }
    }

    void TransferWares(Vector2 pos) {
      if (Models.town.IsStorageFull(_resource)) {
        Town.ShowStorageFull(_resource);
        return;
      }
      PlayEffect();
      App.promiseTimer.WaitWhile(timeData => {
        // Scale follows disappearCurve over the normalized time elapsed / disappearDuration, and
        // the wait ends once disappearDuration has passed.
        transform.localScale = Vector3.one * disappearCurve.Evaluate(timeData.elapsedTime / disappearDuration);
        return timeData.elapsedTime < disappearDuration;
      }).Then(() => {
        // The amount before the action is kept so the animation can show the gain. For example,
        // 120 before and 170 after gives +50.
        var old = Models.town.wares[_resource];

        new core.actions.TransferWares(buildingType).Run(delegate {
          Sound.TRANSFER_WARES.Play();
          TransferWaresAni.Animate(_resource, Models.town.wares[_resource] - old, pos);
        });
      }).Done();
    }

    void UnloadTransport(Vector2 pos) {
      if (Models.town.IsStorageFull(_resource)) {
        Town.ShowStorageFull(_resource);
        return;
      }
      PlayEffect();
      var old = Models.town.wares[_resource];
      var load = Models.map.transports[_resource].amount;

      new core.actions.UnloadTransport(_resource).Run(delegate {
        Sound.TRANSFER_WARES.Play();
        TransferWaresAni.Animate(_resource, Models.town.wares[_resource] - old, pos);
        // Load left on the transport means storage did not take all of it. For example, a load of
        // 80 with 50 stored leaves 30, so the message reports 50 of 80.
        if (Models.map.transports[_resource].amount > 0) {
          prefabs.OutpostSectionTransport.ShowStorageFullMessage(Models.town.wares[_resource] - old, load, _resource);
        }
      });
    }
  }
}
