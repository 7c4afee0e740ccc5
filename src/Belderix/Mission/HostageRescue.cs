/*
 * Controls a hostage that the player frees by standing near it. While the player is inside the
 * trigger, HealthRecovery restarts itself every frame and adds progress until recoveryHealth is
 * reached. On release the particle marker hides, the animator switches to its rescued state, a
 * thank-you dialog appears and the mission handler is told. The hostage then either runs along the
 * NavMesh to targetPoint and disappears, or disappears after 100 seconds. The public parameterless
 * Rescue performs the same release without counting progress or updating the mission.
 */
using Belderix.Controller;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

namespace Belderix.Mission
{
    public class HostageRescue : MonoBehaviour
    {
        /// <summary>
        /// Progress needed for release; with recoverySpeed 1 this is roughly the number of seconds
        /// spent inside the trigger, for example 50 s.
        /// </summary>
        [Range(1, 200)]
        [SerializeField]
        private float recoveryHealth = 50f;

        [Range(0.1f, 5)]
        [SerializeField]
        private float recoverySpeed = 1f;

        [Range(0, 10)]
        [SerializeField]
        private int animationIndex;

        [SerializeField]
        private bool isRescue;

        [SerializeField]
        private bool hasTarget;

        [SerializeField]
        private Transform targetPoint;

        [SerializeField]
        private GameObject particleObj;

        private Animator anim;

        private NavMeshAgent agent;

        private bool isTrigger;

        /// <summary>
        /// Never reset in this class, so progress made before the player leaves is kept for the
        /// next visit.
        /// </summary>
        private float tempHealth;

        private Coroutine recovery;

        private void Start()
        {
            agent = GetComponent<NavMeshAgent>();
            anim = GetComponent<Animator>();

            // Forces the unrescued state at start, overriding any inspector value.
            isRescue = false;
            anim.SetBool("IsRescue", isRescue);
            anim.SetFloat("Blend", animationIndex);
            particleObj.SetActive(!isRescue);
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject == GameController.Instance.fpsPlayer)
            {
                Rescue(true);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.gameObject == GameController.Instance.fpsPlayer)
            {
                Rescue(false);
            }
        }

        /// <summary>
        /// Starts recovery only while triggered and not yet rescued; a recovery already running is
        /// stopped first, so only one runs.
        /// </summary>
        public void Rescue(bool isTrue)
        {
            isTrigger = isTrue;

            if (recovery != null)
                StopCoroutine(recovery);
            if (!isRescue && isTrigger)
                recovery = StartCoroutine(HealthRecovery());
        }

        public void Rescue()
        {
            // Returns at once for a hostage that is already rescued, so a mission that completes
            // after HealthRecovery freed it changes nothing.
            if (isRescue)
                return;
            isRescue = true;
            particleObj.SetActive(!isRescue);
            anim.SetBool("IsRescue", isRescue);
            Dialog.Instance.Show("Rescue", null, null, "Thanks You Commandor for helping me.", null, false);

            if (hasTarget)
            {
                StartCoroutine(Run());
            }
            else
            {
                Invoke("DeActive", 100f);
            }
        }

        private IEnumerator HealthRecovery()
        {
            // Adds one frame of progress: a 0.02 s frame at recoverySpeed 2 adds 0.04.
            tempHealth += Time.deltaTime * recoverySpeed;

            yield return null;
            if (tempHealth >= recoveryHealth)
            {
                isRescue = true;
                particleObj.SetActive(!isRescue);
                anim.SetBool("IsRescue", isRescue);
                Dialog.Instance.Show("Rescue", null, null, "Thanks You Commandor for helping me.", null, false);

                if (hasTarget)
                {
                    StartCoroutine(Run());
                }
                else
                {
                    Invoke("DeActive", 100f);
                }
                MissionHandler.Instance.UpdateMission(MissionType.HostageRescue);
            }

            // Ends the chain once the hostage is released or the player has left. Otherwise a
            // fresh run starts and is stored in recovery, so Rescue(bool) can stop it.
            if (isRescue || !isTrigger)
            {
                StopCoroutine(HealthRecovery());
            }
            else
            {
                StopCoroutine(HealthRecovery());
                recovery = StartCoroutine(HealthRecovery());
            }
        }

        private void DeActive()
        {
            gameObject.SetActive(false);
        }

        private IEnumerator Run()
        {
            yield return new WaitForSeconds(5);

            agent.SetDestination(targetPoint.position);
            // Waits for the path calculation; an incomplete or invalid path leaves the hostage
            // standing where it is.
            yield return new WaitUntil(() => !agent.pathPending);
            if (agent.pathStatus == NavMeshPathStatus.PathComplete)
            {
                anim.SetTrigger("Run");
                yield return new WaitUntil(() => IsAgentReach());

                agent.isStopped = true;
                gameObject.SetActive(false);
            }

            StopCoroutine(Run());
        }

        private bool IsAgentReach()
        {
            // Counts as arrived 0.2 units before the agent's own stopping distance.
            if (agent && agent.enabled && agent.remainingDistance < agent.stoppingDistance + 0.2f)
                return true;
            return false;
        }
    }
}
