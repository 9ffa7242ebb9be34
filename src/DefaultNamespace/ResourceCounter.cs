/*
 * Shows the user's amount of one resource in a text field and refreshes it on every user data
 * change while enabled.
 */
using ru.alvivex.core.Data.Dynamic;
using ru.alvivex.core.Data.Dynamic.User;
using ru.alvivex.core.Managers;
using ru.alvivex.core.Utils;
using TMPro;
using UnityEngine;

namespace DefaultNamespace
{
    public class ResourceCounter : MonoBehaviour
    {
        public TextMeshProUGUI Field;
        public string ResourceIdent;
        public bool HideOnZero;

        private UserData _god;

        private void OnEnable()
        {
            _god = SingletonBehaviour<GameManager>.instance.GetManager<DynamicDataContainer>().God;
            _god.UserDataChangedEvent.AddListener(UpdateCount);
            
            UpdateCount();
        }
        
        private void OnDisable()
        {
            _god.UserDataChangedEvent.RemoveListener(UpdateCount);
            _god = null;
        }

        private void UpdateCount()
        {
            var count = _god.GetResourceAmount(ResourceIdent);
            Field.text = count.ToString();
            
            // Deactivating here runs OnDisable, which unsubscribes, so a counter hidden at zero
            // stays hidden until something enables it again.
            gameObject.SetActive(!HideOnZero || count != 0);
        }
    }
}
