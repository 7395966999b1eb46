// Stand-in of the game's script API (ScriptHookVDotNet v3): what the game shows on screen,
// printed one line each with the game time.
using System.Drawing;

namespace GTA.UI
{
    public static class Screen
    {
        static bool fadedOut;
        static int helpUntil;
        internal static void Reset() { fadedOut = false; helpUntil = 0; }

        public static bool IsFadedOut => fadedOut;
        internal static bool IsFadedIn => !fadedOut;
        /// <summary>True while a help text is on screen: for its duration, or this frame only for -1.</summary>
        public static bool IsHelpTextDisplayed => Runtime.GameTime < helpUntil;
        internal static void HelpShown(int duration) => helpUntil = Runtime.GameTime + (duration > 0 ? duration : Runtime.FrameMs);

        /// <summary>
        /// The time argument is ignored, and IsFadedOut turns true at once. In the game the fade
        /// runs for that many milliseconds, and the screen counts as faded out only when it ends.
        /// </summary>
        public static void FadeOut(int time)
        {
            fadedOut = true;
            Runtime.Show("screen", "fade out");
        }

        public static void FadeIn(int time)
        {
            fadedOut = false;
            Runtime.Show("screen", "fade in");
        }

        /// <summary>
        /// The duration is ignored. The line is printed once, while the game shows it for that many
        /// milliseconds.
        /// </summary>
        public static void ShowSubtitle(string message, int duration = 2500) => Runtime.Show("subtitle", message);

        public static void ShowHelpText(string helpText, int duration = -1, bool beep = true, bool looped = false)
        {
            HelpShown(duration);
            Runtime.Show("help", helpText);
        }

        public static void ShowHelpTextThisFrame(string helpText, bool beep = true) => ShowHelpText(helpText);
    }

    public static class Notification
    {
        static int next = 1;

        /// <summary>
        /// Blinking is ignored. The return value is a count starting at 1, not the game's feed
        /// handle.
        /// </summary>
        public static int Show(string message, bool blinking = false)
        {
            Runtime.Show("notification", message);
            return next++;
        }
    }

    public static class Hud
    {
        public static bool IsVisible { get; set; } = true;
        public static bool IsRadarVisible { get; set; } = true;
    }

    public enum LoadingSpinnerType { Clockwise1 = 1, SocialClubSaving = 5 }

    public static class LoadingPrompt
    {
        public static bool IsActive { get; private set; }

        public static void Show(string loadingText = null, LoadingSpinnerType spinnerType = LoadingSpinnerType.Clockwise1)
        {
            IsActive = true;
            Runtime.Show("loading", loadingText ?? "");
        }

        public static void Hide()
        {
            if (IsActive) Runtime.Show("loading", "done");
            IsActive = false;
        }
    }

    public enum Font { ChaletLondon = 0, ChaletComprimeCologne = 4 }

    public class TextElement
    {
        readonly string caption;

        /// <summary>
        /// Scale, color and font are dropped, and Draw prints only the caption instead of rendering
        /// text.
        /// </summary>
        public TextElement(string caption, PointF position, float scale, Color color, Font font)
        {
            this.caption = caption;
            Position = position;
        }

        public PointF Position { get; set; }
        public void Draw() => Runtime.Show("text", caption);
    }

    public class Sprite
    {
        readonly string texture;

        public Sprite(string textureDict, string textureName, SizeF size, PointF position)
        {
            texture = textureDict + "/" + textureName;
            Position = position;
        }

        public PointF Position { get; set; }
        public void Draw() => Runtime.Show("sprite", texture);
    }

}
namespace GTA.NaturalMotion
{
    /// <summary>Only here so that the namespace exists for the project's using lines.</summary>
    public sealed class Message
    {
    }
}
