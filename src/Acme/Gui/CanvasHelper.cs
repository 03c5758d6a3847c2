namespace Acme.Gui
{
    public static class CanvasHelper
    {
        /// <summary>
        /// The canvas's scale against its reference width; 1 when they match.
        /// </summary>
        public static float WidthCoef = 1f;
    }
}
