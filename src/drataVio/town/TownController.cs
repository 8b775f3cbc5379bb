/*
 * Runs the town view. It indexes building controllers by tag, refreshes them from the models on
 * user, town, wares and map events, and routes taps by the tag of the touched object. Visit mode
 * shows another profile's town. While it is on, model updates are ignored and buildings are
 * locked, until ResetTownVisit restores the player's own town. The nested view states each pick a
 * camera preset and a battle controller. Entering a state prepares the battle scene and enters
 * visit mode, and leaving undoes both. Going from BattleStartState to BattlePlayState keeps the
 * battle scene up in between.
 */
using Constants = drataVio.models.Constants;
using System;
using System.Collections.Generic;
using System.Linq;
using battle;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.scene;
using drataVio.scene.ui;
using drataVio.town;
using prefabs;
using prefabs.specialEvents;
using scene;
using scene.ui;
using UnityEngine;

namespace drataVio.town
{
	public class TownController : AView
	{
		/// <summary>
		/// This gates only ProcessTouch. Locking the buildings is done separately.
		/// </summary>
		private bool _interactable = true;
		
		public TownCameraController cameraController;
		public BuildingController[] buildingList;
		public GameObject[] hideDuringBattle;
		public GameObject[] showDuringBattle;
		public DecorationController[] townDecorations;
		public MeshCombiner meshCombiner;
		
		[Header("BattleController")]
		public TownBattleController battleController;
		public SpecialEventBattleController halloweenBattleController;
		public SpecialEventBattleController xmasBattleController;
		public SpecialEventBattleController easterBattleController;
		
		private ABattleController _currentBattleController;
        private Dictionary<String, BuildingController> _buildings;
        private Dictionary<String, WareBuildingController> _wareBuildings;
        private Dictionary<String, TransportBuildingController> _transportBuildings;
		
		private bool _visitMode;
		private IUserProfileable _owner;

		protected override void DoInit()
		{
			// ToDictionary throws on duplicate keys, so every building in buildingList needs a
			// distinct tag. The two filtered dictionaries cover the subsets of ware and transport
			// buildings.
			_buildings = buildingList.ToDictionary(b => b.tag, b => b);
			_wareBuildings = buildingList.OfType<WareBuildingController>().ToDictionary(b => b.tag, b => b);
			_transportBuildings = buildingList.OfType<TransportBuildingController>().ToDictionary(b => b.tag, b => b);
			
			cameraController.SetState(TownCameraController.STATE_DEFAULT);
		}
		
		private void OnEnable()
		{
			// Subscribe here and unsubscribe in OnDisable, so a disabled town does not react to
			// map or model changes.
			Map.Changed += OnMapChanged;
			Models.AddListener(Models.Types.user | Models.Types.town | Models.Types.wares, OnUserTownWaresChanged);
		}

		private void OnDisable()
		{
			Map.Changed -= OnMapChanged;
			Models.RemoveListener(OnUserTownWaresChanged);
		}
		
		private void OnTownChanged()
		{
			if (_visitMode)
				return;
			
			RefreshDisplay(Models.town.buildings);
		}
		
		private void RefreshDisplay(Dictionary<string, global::drataVio.models.Town.Building> buildings)
		{
			foreach (KeyValuePair<String, BuildingController> b in _buildings)
		    {
		        // The model dictionary is indexed directly, so it must contain every tag in
		        // _buildings or this throws.
		        b.Value.SetData(buildings[b.Key]);
		    }
		}
		
		private void SetInBattle(bool inBattle)
		{
			foreach (GameObject go in hideDuringBattle)
			{
				go.SetActive(!inBattle);
			}
			foreach (GameObject go in showDuringBattle)
			{
				go.SetActive(inBattle);
			}
		}
		
		private void UpdateActiveTownDecorations()
		{
			foreach (DecorationController decoration in townDecorations)
			{
				decoration.MaybeShow(Models.user);
			}
		}
		
		/// <summary>
		/// Each flag in the mask selects its own refresh. Visit mode skips all of them so the
		/// visited town is not overwritten by the player's data.
		/// </summary>
		private void OnUserTownWaresChanged(Models.Types types)
		{
			if (_visitMode)
				return;
			
			if (types.Has(Models.Types.town))
			{
				RefreshDisplay(Models.town.buildings);
			}
			
			if (types.Has(Models.Types.user))
			{
				UpdateActiveTownDecorations();
			}
			
			//Update wares for specific buildings
			if (types.Has(Models.Types.town | Models.Types.wares))
			{
				foreach (KeyValuePair<string, WareBuildingController> b in _wareBuildings)
				{
					b.Value.AdjustWaresIcon(b.Key);
				}
			}
		}

        private void OnMapChanged()
		{
			foreach (KeyValuePair<string, TransportBuildingController> t in _transportBuildings)
			{
				// Every transport building's tag must be a key of SHOP_TO_WARETYPE. If no
				// transport exists for the ware type, TryGetValue leaves transport null and the
				// icon is hidden.
				string wareType = Constants.Outpost.SHOP_TO_WARETYPE[t.Key];
				Map.Transport transport;
				Models.map.transports.TryGetValue(wareType, out transport);
				t.Value.AdjustTransportIcon(transport);
			}
		}
		
		public void ProcessTouch(Vector2 pos, GameObject go)
		{
			if (!_interactable)
				return;
			
			// A building's collider carries the "building" tag while its parent carries the
			// building type. A for-sale icon sits one level deeper, so its grandparent holds the
			// type.
			if (go.CompareTag("building"))
			{
				string type = go.transform.parent.tag;
				SelectBuilding(type);
				UiController.headUpDisplay.ShowBuildingMenu(type);
			}
			else if (go.CompareTag("forSaleIcon"))
			{
				string type = go.transform.parent.parent.tag;
				SelectBuilding(type);
				UiController.headUpDisplay.ShowBuildingMenu(type);
			}
			else if (go.CompareTag("waresIcon"))
			{
				go.GetComponent<WaresIcon>().OnClick(pos);
			}
			else if (go.CompareTag("xmasEvent"))
			{
				Window.Show<XmasEventPage>();
			}
			else if (go.CompareTag("xmasBoss"))
			{
				Window.Show<XmasBossDetailsPage>();
			}
			else if (go.CompareTag("easterEvent"))
			{
				Window.Show<EasterEventPage>();
			}
			else if (go.CompareTag("easterBoss"))
			{
				Window.Show<EasterBossDetailsPage>();
			}					
			else if (go.CompareTag("halloweenEvent"))
			{
				Window.Show<HalloweenEventPage>();
			}
			else if (go.CompareTag("halloweenBoss"))
			{
				Window.Show<HalloweenBossDetailsPage>();
			}
			else
			{
				UiController.headUpDisplay.HideBuildingMenu();
				UnselectAllBuildings();
			}
		}
		
		/// <summary>
		/// A type that matches no key unselects every building.
		/// </summary>
		private void SelectBuilding(string type)
		{
			foreach (KeyValuePair<String, BuildingController> b in _buildings)
		    {
				if (b.Key == type)
				{
					b.Value.Select();
				}
				else
				{
					b.Value.Unselect();
				}
		    }
		}
		
		private void UnselectAllBuildings()
		{
			foreach (BuildingController b in _buildings.Values)
		    {
				b.Unselect();
		    }
		}

		private void LockAllBuildings()
		{
			foreach (BuildingController b in _buildings.Values) 
			{
				b.Lock();
			}
		}

		private void UnlockAllBuildings()
		{
			foreach (BuildingController b in _buildings.Values) 
			{
				b.Unlock();
			}
		}
		
		private void SetInteractable(bool interactable)
		{
			if (interactable)
			{
				_interactable = true;
				UnlockAllBuildings();
			}
			else
			{
				_interactable = false;
				LockAllBuildings();
			}
		}
		
		/// <summary>
		/// Passing interactable as false also makes ProcessTouch ignore taps. Buildings are locked
		/// in either case.
		/// </summary>
		private void VisitTown(IUserProfileable userProfileable, bool interactable)
		{
			if (userProfileable == null)
				throw new ArgumentNullException("userProfileable");
			
			_visitMode = true;
			_interactable = interactable;
			cameraController.IgnoreLayers(TownCameraController.IGNORE_DURING_VISIT_LAYER, TownCameraController.IGNORE_DURING_VISIT_AND_INTRO_LAYER);
			
			_owner = userProfileable;
			
			// Only the buildings the visited profile has built get true. All others get false.
			foreach (KeyValuePair<String, BuildingController> b in _buildings)
		    {
		        b.Value.SetSimple(userProfileable.builtBuildings.Contains(b.Key));
		    }
			
			DecorateTown(userProfileable);
			UiController.headUpDisplay.HideBuildingMenu();

			Window.HideSilently();
			LockAllBuildings();
		}
		
		public void ResetTownVisit()
		{
			// The visit flag is cleared first because OnTownChanged and OnUserTownWaresChanged
			// return early while it is set.
			_visitMode = false;
			_interactable = true;
			cameraController.UnignoreLayers(TownCameraController.IGNORE_DURING_VISIT_LAYER, TownCameraController.IGNORE_DURING_VISIT_AND_INTRO_LAYER);

			OnTownChanged();
			OnMapChanged();
			// The town flag is left out because OnTownChanged has just refreshed the buildings.
			OnUserTownWaresChanged(Models.Types.user | Models.Types.wares);
			
			Controllers.specialEvents.Refresh();
			
			UnlockAllBuildings();
		}
		
		/// <summary>
		/// This only takes effect during a visit. Otherwise the own town's decorations follow
		/// OnUserTownWaresChanged.
		/// </summary>
		public void UpdateOwner(IUserProfileable profile)
		{
			if (!_visitMode)
				return;
			
			_owner = profile;
			
			DecorateTown(profile);
		}
		
		private void DecorateTown(IUserProfileable profile)
		{
			foreach (DecorationController decoration in townDecorations)
			{
				decoration.MaybeShow(profile);
			}
		}
		
		public void PrepareForIntro(bool introRunning)
		{
			// During the intro, the player's own town is shown in non-interactable visit mode, the
			// camera is deactivated and put in the intro preset. When the intro is not running,
			// everything is restored through ResetTownVisit.
			if (introRunning)
			{
				//Quick hack to initialize town lights & shadows correctly
				VisitTown(Models.user, false);
				cameraController.SetActive(false);
				cameraController.SetState(TownCameraController.STATE_INTRO);
			}
			else
			{
				ResetTownVisit();
			}
		}
		
		public IUserProfileable GetOwner()
		{
			return _owner;
		}

		//BATTLE
		public abstract class BaseState : AViewState
		{
			protected readonly TownController town;
			
			protected BaseState(CameraState cameraState) : base(Controllers.town, cameraState)
			{
				town = view as TownController;
			}		

			protected void PrepareBattle()
			{
				// Change decorations local settings
				town.SetInBattle(true);

				Window.HideSilently();
				Fullscreen.HideKeepingHistory();
			}

			protected void UnprepareBattle()
			{
				// Change decorations local settings
				town.GetBattleController().HideViews();
				town.GetBattleController().Clear();
				town.SetInBattle(false);
				Feedback.Show();
			}
		}
		
        public sealed class DefaultState : BaseState
		{
		    public DefaultState() : base(TownCameraController.STATE_DEFAULT)
			{
			}
		    
		    protected override void DoEnter(IViewState origin)
		    {
				UiController.headUpDisplay.Show(HUDView.MAIN);
				UiController.headUpDisplay.SetToggleMapButton(ToggleMapButtonTarget.MAP);
		    }
		    
		    protected override void DoLeave(IViewState target)
		    {
				UiController.headUpDisplay.HideBuildingMenu();
				town.UnselectAllBuildings();
		    }
		}
		
		public sealed class BattleDefenseState : BaseState
		{
		    public BattleDefenseState() : base(TownCameraController.STATE_BATTLE_DEFENSE)
			{
				// Change town controller to battleship controller
				town.SetCurrentBattleController(town.battleController);
			}
		    
		    protected override void DoEnter(IViewState origin)
		    {
				PrepareBattle();

				town.VisitTown(Models.user, false);
				
				UiController.headUpDisplay.Show(HUDView.DEFENSE);

				//BattleController show details
				town.battleController.ShowDefense();
		    }
		    
		    protected override void DoLeave(IViewState target)
		    {
				UnprepareBattle();

				town.ResetTownVisit();
		    }
		}
		
		public sealed class BattleStartState : BaseState
		{
			private readonly BattleTargetModel _target;
			
			/// <summary>
			/// Each factory pairs a camera preset with one of the four battle controllers. Town
			/// uses the regular controller and the three events use the special-event preset.
			/// </summary>
			public static BattleStartState Town(BattleTargetModel target)
			{
				return new BattleStartState(target, TownCameraController.STATE_BATTLE_START, Controllers.town.battleController);
			}
			
			public static BattleStartState Halloween(BattleTargetModel target)
			{
				return new BattleStartState(target, TownCameraController.STATE_BATTLE_SPECIAL_EVENT, Controllers.town.halloweenBattleController);
			}
			
			public static BattleStartState Xmas(BattleTargetModel target)
			{
				return new BattleStartState(target, TownCameraController.STATE_BATTLE_SPECIAL_EVENT, Controllers.town.xmasBattleController);
			}
			
			public static BattleStartState Easter(BattleTargetModel target)
			{
				return new BattleStartState(target, TownCameraController.STATE_BATTLE_SPECIAL_EVENT, Controllers.town.easterBattleController);
			}
			
			private BattleStartState(BattleTargetModel target, CameraState camState, ABattleController battleController)
				: base(camState) 
			{
				_target = target;
				
				// Change town controller to battleship controller
				town.SetCurrentBattleController(battleController);
			}
			
		    protected override void DoEnter(IViewState origin)
		    {
				PrepareBattle();

				// If the target's profile is not an IUserProfileable, the player's own town is
				// shown instead.
				town.VisitTown(_target.profile as IUserProfileable ?? Models.user, false);
				
				UiController.headUpDisplay.Show(HUDView.START);
				
				//BattleController show details
				(town.GetBattleController().ShowStart()).SetData(_target);
		    }
		    
		    protected override void DoLeave(IViewState target)
		    {
				// When moving on to BattlePlayState, the battle scene is left up, and that state's
				// DoEnter skips PrepareBattle to match.
				if (!(target is BattlePlayState))
				{
					UnprepareBattle();
				}

				town.ResetTownVisit();
		    }
		}

		public sealed class BattlePlayState : BaseState
		{
			private readonly GetBattleInfo.Result _result;
			
			public static BattlePlayState Town(GetBattleInfo.Result result)
			{
				return new BattlePlayState(result, TownCameraController.STATE_BATTLE_START, Controllers.town.battleController);
			}
			
			public static BattlePlayState Halloween(GetBattleInfo.Result result)
			{
				return new BattlePlayState(result, TownCameraController.STATE_BATTLE_SPECIAL_EVENT, Controllers.town.halloweenBattleController);
			}
			
			public static BattlePlayState Xmas(GetBattleInfo.Result result)
			{
				return new BattlePlayState(result, TownCameraController.STATE_BATTLE_SPECIAL_EVENT, Controllers.town.xmasBattleController);
			}
			
			public static BattlePlayState Easter(GetBattleInfo.Result result)
			{
				return new BattlePlayState(result, TownCameraController.STATE_BATTLE_SPECIAL_EVENT, Controllers.town.easterBattleController);
			}
			
			private BattlePlayState(GetBattleInfo.Result result, CameraState camState, ABattleController battleController)
				: base(camState) 
			{
				_result = result;
				
				// Change town controller to battleship controller
				town.SetCurrentBattleController(battleController);
			}
			
			protected override void DoEnter(IViewState origin)
			{
				if (!(origin is BattleStartState))
				{
					PrepareBattle();
				}

				// If the defender is not an IUserProfileable, the player's own town is shown
				// instead.
				town.VisitTown(_result.defender as IUserProfileable ?? Models.user, false);

				UiController.headUpDisplay.Show(HUDView.PLAY);
				
				//BattleController show details
				(town.GetBattleController().ShowPlay()).SetData(_result);
			}
			
			protected override void DoLeave(IViewState target)
			{
				UnprepareBattle();

				town.ResetTownVisit();
			}
		}
		
		public sealed class VisitState : BaseState
		{
			private readonly IProfile _owner;

			public VisitState(IProfile owner) : base(TownCameraController.STATE_DEFAULT)
			{
				_owner = owner;
			}

			protected override void DoEnter(IViewState origin)
			{
				Window.HideSilently();
				Fullscreen.HideKeepingHistory();

				// If the owner is not an IUserProfileable, the cast yields null and VisitTown
				// throws ArgumentNullException. Taps are allowed here even though VisitTown locks
				// the buildings.
				town.VisitTown(_owner as IUserProfileable, true);

				UiController.headUpDisplay.Show(HUDView.EXIT_TOWN);
			}

			protected override void DoLeave(IViewState target)
			{
				town.ResetTownVisit();
			}
		}
		
		public override ACameraController GetCamera()
		{
			return cameraController;
		}

        private void SetCurrentBattleController(ABattleController bc)
        {
			_currentBattleController = bc;
			// Only the special event matching the chosen controller stays visible. Choosing the
			// regular town controller hides all three and refreshes the special events.
			Controllers.specialEvents.halloween.SetVisible(bc == halloweenBattleController);
			Controllers.specialEvents.xmas.SetVisible(bc == xmasBattleController);
			Controllers.specialEvents.easter.SetVisible(bc == easterBattleController);
			
			if (bc == battleController)
			{
				Controllers.specialEvents.Refresh();
			}
        }
        
        /// <summary>
        /// This returns null until a battle state has set a controller.
        /// </summary>
        private ABattleController GetBattleController()
        {
            return _currentBattleController;
        }
	}
}
