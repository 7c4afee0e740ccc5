using System.Collections;
using UnityEngine;

/// <summary>
/// Wheel of the daily bonus: spins for spinTime seconds, then draws a reward from 1 to 6 and
/// hands it to the spin UI.
/// </summary>
public class DailyBonusController : MonoBehaviour
{
    [SerializeField]
    private DailySpinUIController spinUIController;

    [SerializeField]
    private float spinTime = 3f;

    /// <summary>
    /// charged is passed on unchanged: true for a free or saved spin, false for a bought one.
    /// </summary>
    public void ChoiceRandom(bool charged)
    {
        StartCoroutine(Spin(charged));
    }

    private IEnumerator Spin(bool charged)
    {
        yield return new WaitForSeconds(spinTime);
        // Integer Range excludes 7, so the reward is 1 to 6.
        spinUIController.spinComplete(Random.Range(1, 7), charged);
    }
}
