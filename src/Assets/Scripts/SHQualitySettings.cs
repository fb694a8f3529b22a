using System.Collections.Generic;

namespace Assets.Scripts
{
    /// <summary>
    /// The game's quality levels, LOW ("Fast") and HIGH ("Best"), each tied to the engine's quality
    /// level of its index.
    /// </summary>
    public class SHQualitySettings
    {
        public enum QualityLevelID
        {
            Undef,
            LOW,
            HIGH,
            High = HIGH
        }

        public class QualityLevel
        {
            public int Index;
            public QualityLevelID ID;
            public string Name;
        }

        public readonly List<QualityLevel> AvailableQualityLevels = new List<QualityLevel>
        {
            new QualityLevel { Index = 0, ID = QualityLevelID.LOW, Name = "Fast" },
            new QualityLevel { Index = 1, ID = QualityLevelID.HIGH, Name = "Best" },
        };

        public QualityLevel Current { get; private set; }

        public SHQualitySettings()
        {
            Current = AvailableQualityLevels[1];
        }

        public QualityLevel GetQualityLevel(int index)
        {
            return AvailableQualityLevels[index];
        }

        // An ID with no level (Undef) leaves the quality as it is.
        public void SetQualityLevel(QualityLevelID id)
        {
            QualityLevel level = AvailableQualityLevels.Find(l => l.ID == id);
            if (level == null) return;
            Current = level;
            UnityEngine.QualitySettings.SetQualityLevel(level.Index);
        }
    }
}
