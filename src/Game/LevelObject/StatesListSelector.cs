/*
 * Inspector attribute for fields that pick state names. It stores the names of the sibling fields
 * that hold the target object and the tag filter.
 */
using UnityEngine;

namespace Belmera.Game.LevelObject
{
    public class StatesListSelector : PropertyAttribute
    {
        public StatesListSelector()
        {
        }

        public StatesListSelector(string targetGameObject = null, string tagsPropertyName = null)
        {
            GameObjectPropertyName = targetGameObject;
            TagsPropertyName = tagsPropertyName;
        }

        public string GameObjectPropertyName { get; }
        public string TagsPropertyName { get; }
    }
}
