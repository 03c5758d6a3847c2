namespace Quests {

    public class QuestManager {

        /// <summary>
        /// The running superbox quest's uid; null while none runs.
        /// </summary>
        public static string IsNowSuperboxQuestActive;
    }
}
