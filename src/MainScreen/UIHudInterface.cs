namespace MainScreen {

    public class UIHudInterface {

        /// <summary>
        /// The HUD's width in canvas units.
        /// </summary>
        public static float Width = 1920f;
    }
}
