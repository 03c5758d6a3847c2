namespace Save {

    public class SaveGameManager {

        /// <summary>
        /// True while the player plays the sandbox mode.
        /// </summary>
        public static bool SandboxEnabled;
    }
}
