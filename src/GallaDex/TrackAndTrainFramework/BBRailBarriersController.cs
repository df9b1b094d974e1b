/*
 * Drives the two barrier animators of a rail crossing: animateBarrier lowers both at once and
 * schedules their rise, and upBarrier raises them only while the state is recorded as down.
 */
using UnityEngine;

namespace GallaDex.TrackAndTrainFramework
{
    public class BBRailBarriersController : MonoBehaviour
    {

        public enum BarrierState { isUp, isDown };
        public BarrierState barrierState;

        public Animator barrierAnim_1;
        public Animator barrierAnim_2;

        /// <summary>
        /// Both pairs of hashes come from the same trigger names, so each animator's controller
        /// needs triggers called goUp and goDown.
        /// </summary>
        int goUp_1_Hash = Animator.StringToHash("goUp");
        int goDown_1_Hash = Animator.StringToHash("goDown");

        int goUp_2_Hash = Animator.StringToHash("goUp");
        int goDown_2_Hash = Animator.StringToHash("goDown");

        /// <summary>
        /// Reached only through Invoke by name, after the delay set in animateBarrier.
        /// </summary>
        void upBarrier()
        {
            // The state check stops goUp from firing on barriers that are already up.
            if (barrierState == BarrierState.isDown)
            {
                barrierAnim_1.SetTrigger(goUp_1_Hash);
                barrierAnim_2.SetTrigger(goUp_2_Hash);
                barrierState = BarrierState.isUp;
            }
        }

        public void animateBarrier(bool hasWagon)
        {
            barrierAnim_1.SetTrigger(goDown_1_Hash);
            barrierAnim_2.SetTrigger(goDown_2_Hash);
            barrierState = BarrierState.isDown;

            // Invoke finds upBarrier by name, so renaming it breaks this. The delay is 5 s with a
            // wagon and 3 s without, counted from the latest call.
            CancelInvoke("upBarrier");
            if (hasWagon)
                Invoke("upBarrier", 5);
            else
                Invoke("upBarrier", 3);
        }
    }
}
