/*
 * Runs the user's own profile page. While enabled, it refreshes the user, achievement and medal
 * panels on user changes and the group panel on group changes. It also lets the user edit their
 * name in place by swapping two boxes. Buttons open the group, achievements, medals, avatar and
 * ranks pages.
 */
using System;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.tutorial;
using prefabs.group;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.profile {

	public class MyProfilePageController : FullscreenWindow
    {

		[Header("Edit Username")]
		public GameObject usernameBox;
		public GameObject editUsernameBox;
		public InputField usernameInput;
		public Button saveUsernameButton;

		[Header("Components")]
		public ProfileUserInfo profileUser;
		public ProfileGroupInfo profileGroup;
		public ProfileAchievementInfo profileAchievements;
		public ProfileMedalInfo profileMedals;

		private void OnEnable() {
			ChangeEventSource<User>.Changed += this.RefreshUser;
			ChangeEventSource<Group>.Changed += this.RefreshGroup;
		}

		private void OnDisable() {
			ChangeEventSource<User>.Changed -= this.RefreshUser;
			ChangeEventSource<Group>.Changed -= this.RefreshGroup;
		}

		private void RefreshUser() {
			Feedback.AddTutorialStep(Tutorial.ProfileStep()).MaybeShowTutorial();
			this.profileUser.Refresh(Models.user);
			this.profileAchievements.Refresh(Models.user);
			this.profileMedals.Refresh(Models.user);
			// Every user refresh also closes the name editor and shows the plain name box again.
			this.HideNameEditor();
		}

		private void RefreshGroup() {
			this.profileGroup.RefreshGroup( Models.user );
		}

		public void OnEditNameClick() {
			scene.audio.Sound.BUTTON.Play();
			this.ShowNameEditor();
		}

		private void ShowNameEditor() {
			// Fills the input with the current name each time the editor opens, which discards any
			// earlier unsaved typing.
			this.usernameInput.text = Models.user.name;
			this.usernameBox.SetActive(false);
			this.editUsernameBox.SetActive(true);
		}

		public void OnCancelNameEditClick() {
			scene.audio.Sound.BUTTON.Play();
			this.HideNameEditor();
		}

		private void HideNameEditor() {
			this.usernameBox.SetActive(true);
			this.editUsernameBox.SetActive(false);
		}

		public void OnSaveNameClick() {
			scene.audio.Sound.BUTTON.Play();
			this.SaveUsername();
		}

		private void SaveUsername() {
			string username = this.usernameInput.text.Trim();
			// Trimmed names must be 3 to 31 characters long, or an error dialog shows and the editor
			// stays open.
			if (!username.CheckLength(User.MIN_USERNAME_LENGTH, User.MAX_USERNAME_LENGTH)) {
				Dialog.Error(Models.i18n.Get("username.minLengthError"), null);
				return;
			}
			// An unchanged name sends no request; in both cases a valid entry closes the editor.
			if (username != Models.user.name) {
				new ModifyUser(new ActionButton(new Button[]
				{
					this.saveUsernameButton
				}), "name", username).Run();
			}
			this.HideNameEditor();
		}

		public void SwitchToGroup() {
			// Users without a group stay on this page.
			if (Models.user.hasGroup) {
				Fullscreen.Show<GroupPageController>();
			}
		}

		public void OnShowAchievementsClick() {
			scene.audio.Sound.BUTTON.Play();
			Fullscreen.Show<AchievementsPageController>();
		}

		public void OnShowMedalsClick() {
			scene.audio.Sound.BUTTON.Play();
			Fullscreen.Show<MedalsPageController>();
		}

		public void OnEditAvatarClick() {
			scene.audio.Sound.BUTTON.Play();
			Fullscreen.Show<AvatarPageController>();
		}

		public void OnShowRanksClick() {
			scene.audio.Sound.BUTTON.Play();
			// Hides this fullscreen page first, because the ranks page opens through Window.Show
			// and not through Fullscreen.
			base.Hide();
			Window.Show<RanksPage>();
		}
	}
}
