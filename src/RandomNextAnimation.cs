/*
 * Builds running sums of the weights once, then on each state entry draws a number below their
 * total and takes the first sum above it. The chosen index plus one goes into the animator's
 * transitionIndex, and the weights need not add up to 1.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Вызывается, как только заходим в анимацию.
/// Устанавливает значение transitionIndex согласно вероятностям.
/// </summary>
public class RandomNextAnimation : StateMachineBehaviour
{
    public List<float> probabilities = new List<float>();
    private float[] probabilitiesSum;
    private int count;

    private void Awake()
    {
        count = probabilities.Count;

        if (count <= 0)
        {
            return;
        }

        probabilitiesSum = new float[count];
        probabilitiesSum[0] = probabilities[0];
        for (var i = 1; i < count; i++)
        {
            // Weights 1 and 3 give sums 1 and 4; a draw of 2.5 first falls below 4, so index 1 is
            // chosen and transitionIndex becomes 2.
            probabilitiesSum[i] = probabilitiesSum[i - 1] + probabilities[i];
        }
    }
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        OnState(animator);
    }

    private void OnState(Animator animator)
    {
        // With no weights, transitionIndex is left as it was.
        if (count <= 0)
        {
            return;
        }

        var rand = Random.Range(0, probabilitiesSum[count - 1]);
        var index = 0;
        for (var i = 0; i < count; i++)
        {
            if (rand < probabilitiesSum[i])
            {
                index = i;
                break;
            }
        }
        animator.SetInteger("transitionIndex", index + 1);
    }
}
