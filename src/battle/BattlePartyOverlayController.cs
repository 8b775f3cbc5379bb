/*
 * Shows one side of a battle: its name, logo, rank and booster icons, plus running totals of
 * starting, lost and remaining units. A SetData overload stores the totals and calls UpdateView,
 * which writes the three counters and then passes the controller to the profile's Accept, so the
 * matching Visit fills the header for a user or an NPC. The unit-list overload also subscribes to
 * each unit model's AmountChanged and rewrites the loss and current counters on every change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using drataVio.core;
using drataVio.models.profiles;
using prefabs;
using UnityEngine;
using UnityEngine.UI;

namespace battle {
  public partial class BattlePartyOverlayController : MonoBehaviour, IProfileView {
    [SerializeField]
    private GameObject boosterContainer;
    [SerializeField]
    private BoosterIcon[] boosterIcons;

    [SerializeField]
    private Logo logo;
    [SerializeField]
    private Text username;
    [SerializeField]
    private Image rankIcon;
    [SerializeField]
    private Text rankName;

    public Text start;
    public Text losses;
    public Text current;

    private IProfile _profile;
    private int _start;
    private int _losses;
    private int _current;

    /// <summary>
    /// Used when only a starting count is known; the booster row is hidden after UpdateView, so it
    /// stays hidden even when the user Visit has just shown it.
    /// </summary>
    public void SetData(IProfile profile, int start) {
      _profile = profile;
      _start = start;
      _losses = 0;
      _current = _start;
      UpdateView();

      boosterContainer.SetActive(false);
    }

    public void SetData(IProfile profile, ICollection<UnitController> units, string[] boosters) {
      _profile = profile;
      // The start total is the sum of every unit's amount at call time, e.g. units of 120 and 80
      // give 200.
      _start = units.Sum(e => e.model.amount);
      _losses = 0;
      _current = _start;
      UpdateView();

      foreach (var unit in units) {
        unit.model.AmountChanged += (sender, e) => {
          // GetDelta is old minus new, so damage adds to losses; with start 200 and a unit
          // dropping from 80 to 50, losses rise by 30 and current becomes 170.
          _losses += e.GetDelta();
          _current = _start - _losses;
          losses.text = _losses.ToString("N0");
          current.text = _current.ToString("N0");
        };
      }

      foreach (var boosterIcon in boosterIcons) {
        // An icon is lit only when the boosters array holds a string equal to that icon's
        // GameObject name.
        boosterIcon.SetEnabled(boosters.Contains(boosterIcon.name));
      }
    }

    private void UpdateView() {
      start.text = _start.ToString("N0");
      losses.text = _losses.ToString("N0");
      current.text = _current.ToString("N0");
      _profile.Accept(this);
    }

    #region IProfileView implementation
    public void Visit(IUserProfile profile) {
      username.text = profile.name;
      logo.SetData(profile, true);
      rankIcon.sprite = UserHelpers.RankIcon(profile);
      rankName.text = UserHelpers.RankText(profile);
      rankIcon.SetActive(true);
      rankName.SetActive(true);

      boosterContainer.SetActive(true);
    }

    public void Visit(INpcProfile profile) {
      username.text = profile.name;
      logo.SetData(profile, true);
      rankIcon.SetActive(false);
      rankName.SetActive(false);

      boosterContainer.SetActive(false);
    }
    #endregion
  }
}
