/*
 * Show and Hide play the Animator's FadeIn and FadeOut states respectively.
 */
using UnityEngine;

namespace Pankapu
{
    public class CinematicBlackBars : MonoBehaviour {
        public Animator Animator;

        void Show()
        {
            this.Animator.Play("FadeIn");
        }

        void Hide()
        {
            this.Animator.Play("FadeOut");
        }
    }
}
