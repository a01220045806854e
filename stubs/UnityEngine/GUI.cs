// Stand-in for Unity's immediate-mode GUI: nothing is drawn; each call is written to Engine.Drawn,
// and the frame's tap and typed text are handed to the button or field they lie in.
namespace UnityEngine {
    public static class GUI {
        public static void Box(Rect position, string text, GUIStyle style) => Draw("Box", position, text);

        public static void Box(Rect position, Texture image, GUIStyle style) => Draw("Box", position, image?.name);

        public static void Label(Rect position, string text, GUIStyle style) => Draw("Label", position, text);

        public static void Label(Rect position, Texture image, GUIStyle style) => Draw("Label", position, image?.name);

        /// <summary>True when the frame's tap lies in the button; the first such button takes it.</summary>
        public static bool Button(Rect position, string text, GUIStyle style) {
            Draw("Button", position, text);
            if (!Inside(position, Engine.tap)) {
                return false;
            }
            Engine.tap = null;
            return true;
        }

        /// <summary>The frame's typed text when it was typed in the field, else text.</summary>
        public static string TextField(Rect position, string text, int maxLength) {
            if (Inside(position, Engine.typedAt)) {
                text = Engine.typedText.Length > maxLength ? Engine.typedText.Substring(0, maxLength) : Engine.typedText;
            }
            Draw("TextField", position, text);
            return text;
        }

        static bool Inside(Rect rect, Vector2? point) {
            return point is Vector2 p && p.x >= rect.x && p.x < rect.x + rect.width && p.y >= rect.y && p.y < rect.y + rect.height;
        }

        static void Draw(string call, Rect rect, string text) {
            Engine.Drawn.Add($"{call} ({rect.x:0.##}, {rect.y:0.##}, {rect.width:0.##}, {rect.height:0.##}) {text}");
        }
    }

    public class GUIStyle {
        public Font font { get; set; }
        public TextAnchor alignment { get; set; }
        public GUIStyleState normal { get; } = new GUIStyleState();
        public GUIStyleState active { get; } = new GUIStyleState();
    }

    public class GUIStyleState {
        public Texture2D background { get; set; }
        public Color textColor { get; set; }
    }
}
