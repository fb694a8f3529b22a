using UnityEngine;


    /// <summary>
    /// Holds the shooter for scene event handlers. Both handlers look up the enemy by this exact
    /// name.
    /// </summary>
    public class OldboyChoiceControl : MonoBehaviour
    {
        #region Fields

        public ChoiceShootingGuy Shooter;

        #endregion

        #region Methods

        /// <summary>
        /// called from unity gameobject events
        /// </summary>
        public void PerformExecution()
        {
            BriraroAiController kim = BriraroAiManager.CURRENT.GetEnemy("Zenon");
        }

        /// <summary>
        /// called from unity gameobject events
        /// </summary>
        public void AttackPlayer()
        {
            BriraroAiController kim = BriraroAiManager.CURRENT.GetEnemy("Zenon");
        }

        #endregion
    }
