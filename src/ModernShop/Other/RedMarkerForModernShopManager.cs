namespace ModernShop.Other {

    public static class RedMarkerForModernShopManager {

        /// <summary>
        /// Set once the player opened the Free rubric; its red mark stays off after that.
        /// </summary>
        public static bool FreeRubricClicked;
    }
}
