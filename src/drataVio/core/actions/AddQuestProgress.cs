using drataVio.models;

namespace drataVio.core.actions {

    /// <summary>
    /// Counts one step of the user's open quest objectives of a client type.
    /// </summary>
    public sealed class AddQuestProgress : AbstractAction<DefaultResult> {

        public AddQuestProgress(User.UserQuest.QuestObjective.ClientObjective objective) : base("addQuestProgress", HttpMethod.Post) {
            parameters["objective"] = objective.name;
        }

    }

}
