using System.IO;
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// The game's settings services: the control settings kept in the settings INI file (read when
    /// first asked for, written by SaveSettings), the quality levels, and the debug console's
    /// command registry.
    /// </summary>
    public class SHGame
    {
        static SHGame instance;
        readonly INIParser parser = new INIParser();
        readonly string iniPath = Path.Combine(Application.persistentDataPath, "settings.ini");

        public SHControlsSettings ControlsSettings { get; private set; }
        public SHQualitySettings QualitySettings { get; private set; }
        public SHConsoleCommands ConsoleCommands { get; private set; }
        public bool SettingsSaved;

        public static SHGame Instance
        {
            get
            {
                if (instance == null) instance = new SHGame();
                return instance;
            }
        }

        SHGame()
        {
            parser.Open(iniPath);
            ControlsSettings = new SHControlsSettings();
            ControlsSettings.Load(parser);
            ControlsSettings.SetProfile(InControl.InputManager.ActiveDevice.Profile);
            QualitySettings = new SHQualitySettings();
            ConsoleCommands = new SHConsoleCommands();
            ConsoleCommands.Init();
        }

        public SHQualitySettings.QualityLevel QualityLevel { get { return QualitySettings.Current; } }

        public INIParser GetParser() { return parser; }

        // The parser writes each value through to the INI file; saving marks the settings as kept.
        public void SaveSettings()
        {
            SettingsSaved = true;
        }
    }
}
