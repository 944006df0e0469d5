using System;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: loads the scene, then turns each typed line into the player's input, runs frames
/// until the game is still and prints the screen as text.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Console.OutputEncoding = Encoding.UTF8;
        Scene.Load();
        Scene.Settle();
        Console.WriteLine(Screen());
        string line;
        while (!Engine.Quitting && (line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            if (words[0] == "quit")
                break;
            Console.WriteLine("> " + line);
            if (!Command(words))
            {
                Console.WriteLine("commands: drag X Y X Y ..., tap X Y, click NAME, toggle NAME, choose NAME I, wait SECONDS, show, quit");
                continue;
            }
            Scene.Settle();
            Console.WriteLine(Engine.Quitting ? "The game quit." : Screen());
        }
    }

    private static bool Command(string[] words)
    {
        var numbers = words.Skip(1).Select(w => int.TryParse(w, out int n) ? n : -1).ToArray();
        switch (words[0])
        {
            case "drag" when numbers.Length >= 4 && numbers.Length % 2 == 0:
                Scene.Drag(numbers);
                return true;
            case "tap" when numbers.Length == 2:
                Scene.Tap(numbers[0], numbers[1]);
                return true;
            case "click" when words.Length == 2:
            case "toggle" when words.Length == 2:
                if (!Scene.Click(words[1]))
                    Console.WriteLine($"No active control named {words[1]}.");
                return true;
            case "choose" when words.Length == 3 && numbers[1] >= 0:
                var dropdown = GameObject.Find(words[1])?.GetComponent<TMP_Dropdown>();
                if (dropdown == null)
                    Console.WriteLine($"No active dropdown named {words[1]}.");
                else
                    Engine.Frame(() => dropdown.value = numbers[1]);
                return true;
            case "wait" when words.Length == 2 && float.TryParse(words[1], out float seconds):
                Engine.Run(seconds);
                return true;
            case "show":
                return true;
        }
        return false;
    }

    /// <summary>
    /// Open windows with their texts and controls, the HUD, required tiles and the board (one
    /// letter a sprite, # unmoveable, . empty; y grows upwards).
    /// </summary>
    private static string Screen()
    {
        var screen = new StringBuilder();
        if (GameObject.Find("Logo") != null || GameObject.Find("Black") != null)
            screen.AppendLine("[intro playing]");
        foreach (var window in UnityEngine.Object.FindObjectsOfType<UIWindow>())
        {
            screen.AppendLine($"[{window.ID}]");
            foreach (var text in window.GetComponentsInChildren<TMP_Text>().Where(t => !string.IsNullOrEmpty(t.text)))
                screen.AppendLine($"  {text.name}: {text.text}");
            screen.AppendLine("  " + Controls(window.gameObject));
        }
        var hud = GameObject.Find("HUD");
        screen.AppendLine(string.Join("  ", hud.GetComponentsInChildren<TMP_Text>().Where(t => t.transform.parent.name != "RequiredTiles" && t.transform.parent.parent?.name != "RequiredTiles").Select(t => $"{t.name}: {t.text}")));
        var slider = hud.GetComponentsInChildren<Slider>().FirstOrDefault();
        if (slider != null)
            screen.AppendLine($"Timer: {slider.value:F1} / {slider.maxValue:F1}");
        screen.AppendLine("HUD " + Controls(hud));
        screen.AppendLine("Required: " + string.Join(" ", hud.GetComponentsInChildren<UIRequiredTile>().Select(r => $"{r.tileImage.sprite?.name}:{r.countText.text}")));
        if (GameObject.Find("TutorialOverlay") != null)
            screen.AppendLine("[tutorial: drag the tile at 0 3 to 2 3]");
        var field = MonoSingleton<Field>.Instance;
        if (field.field == null)
            return screen.ToString();
        var unmoveable = MonoSingleton<ResourceManager>.Instance.UnmoveableSprite;
        for (int y = field.Size.y - 1; y >= 0; y--)
        {
            screen.Append($" {y} |");
            for (int x = 0; x < field.Size.x; x++)
            {
                var sprite = Scene.TileAt(x, y).Image.sprite;
                screen.Append(' ').Append(sprite == null ? '.' : sprite == unmoveable ? '#' : sprite.name[0]);
            }
            screen.AppendLine();
        }
        screen.AppendLine("   +" + new string('-', field.Size.x * 2));
        screen.Append("     " + string.Join(" ", Enumerable.Range(0, field.Size.x)));
        return screen.ToString();
    }

    /// <summary>
    /// Buttons, toggles ([x] on) and dropdowns by name; (off) marks one that can't be clicked.
    /// </summary>
    private static string Controls(GameObject parent)
    {
        return "controls: " + string.Join(", ", parent.GetComponentsInChildren<Selectable>().Select(s =>
            s.name + (s is Toggle toggle ? (toggle.isOn ? " [x]" : " [ ]") : "") +
            (s is TMP_Dropdown dropdown ? $" <{dropdown.options[dropdown.value].text}>" : "") +
            (s.interactable ? "" : " (off)")));
    }
}
