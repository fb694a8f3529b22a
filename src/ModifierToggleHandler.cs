/*
 * Mirrors a UI Toggle's isOn into a reflected modifier field. On each toggle event it writes the
 * value both into the save data, keyed by the field's name, and onto GameplayModifiers.CURRENT.
 */
using System;
using System.Reflection;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;


    public class ModifierToggleHandler : MonoBehaviour
    {
        #region Fields

        [NonSerialized]
        public FieldInfo AssignedModifier;

        #endregion

        #region Methods

        void Start()
        {

        }

        void Update()
        {

        }

        /// <summary>
        /// called from UI
        /// </summary>
        public void OnModifierToggled(bool isToggled)
        {
            // Nothing happens until AssignedModifier is set from outside. The isToggled argument
            // is ignored and the state is read from this object's Toggle.
            if (AssignedModifier != null)
            {
                SaveManager.Instance.SaveData[AssignedModifier.Name] = GetComponent<Toggle>().isOn;
                AssignedModifier.SetValue(GameplayModifiers.CURRENT, GetComponent<Toggle>().isOn);
            }
        }

        #endregion
    }
