/*
 * Per-state tooltip data: a set of core tags and a text field marked with LocalizationKey. Both
 * are set in the inspector and read through getters.
 */
using System;
using Belmera.Common.Localization;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Tooltip
{
    [Serializable]
    public class TooltipComponentState : BaseComponentState<TooltipComponentStateType>
    {
        [SerializeField, CoreTag] private TagCollection _tags;
        [SerializeField, LocalizationKey] private string _tooltipText;

        public TagCollection Tags {
            get { return _tags; }
        }

        public string TooltipText {
            get { return _tooltipText; }
        }
    }
}
