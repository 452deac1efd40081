/*
 * Drives UI animations through Animators passed in from UI events. Each switch method sends the
 * flipped value of a static flag to the animator's on parameter and then stores it, so the state
 * is shared by all instances and starts off. The credits scroll plays at normal speed until any
 * key is pressed, then at 100 times speed.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UiAnimationManager : MonoBehaviour
{
    public static bool ToggleFullscreen_Switch_is_on = false;
    public static bool ToggleAutostart_is_on = false;

    public void ToggleFullscren_SwitchOn(Animator animator)
    {
        ToggleSwitchOn(animator, !ToggleFullscreen_Switch_is_on);
        ToggleFullscreen_Switch_is_on = !ToggleFullscreen_Switch_is_on;
    }
    public void ToggleAutostart_SwitchOn(Animator animator)
    {
        ToggleSwitchOn(animator, !ToggleAutostart_is_on);
        ToggleAutostart_is_on = !ToggleAutostart_is_on;
    }
    public static void ToggleSwitchOn(Animator animator, bool set_on)
    {
        animator.SetBool("on", set_on);
    }


    public void PlayCreditsScreenScroll(Animator animator)
    {
        animator.speed = 1;
        animator.Play("Scroll");
        StartCoroutine(StopCreditsScreenScroll(animator));
    }

    System.Collections.IEnumerator StopCreditsScreenScroll(Animator animator)
    {
        yield return new WaitUntil(() => Input.anyKeyDown);
        animator.speed = 100;
    }
}
