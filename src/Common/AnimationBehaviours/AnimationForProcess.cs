/*
 * Lets an animator parameter drive an animation's progress instead of time: while its state runs,
 * each update replays the state at the normalized time read from the named float parameter.
 */
using Belmera.Utils;
using Belmera.Utils.Cache;
using UnityEngine;

namespace Belmera.Common.AnimationBehaviours
{
    public class AnimationForProcess : StateMachineBehaviour
    {
        [SerializeField]
        [AnimatorParameterSelector]
        private string _animatorProgressParameter;
        
        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            animator.Play(stateInfo.fullPathHash, layerIndex, animator.GetFloat(AnimatorStringsHashesCache.GetStringHash(_animatorProgressParameter)));
        }
    }

    /// <summary>
    /// Empty marker attribute for fields that hold an animator parameter name.
    /// </summary>
    public class AnimatorParameterSelector : PropertyAttribute { }
}
