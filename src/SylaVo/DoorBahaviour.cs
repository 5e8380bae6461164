/*
 * Swings a door about its local Y axis when an object with the chosen tag enters or leaves its
 * trigger. Each event stops any running swing and eases the rotation toward the open or closed
 * angle until the yaw is within one degree.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace SylaVo
{
    public class DoorBahaviour : MonoBehaviour
    {
        /// <summary>
        /// Each step slerps by Time.deltaTime times this, e.g. 0.02 × 2 = 0.04, covering 4% of the
        /// remaining angle, so the swing slows near the target.
        /// </summary>
        private float smooth = 2.0f;
        public float DoorOpenAngle = 90.0f;
        public float DoorCloseAngle;
        public string OpenForTag = "Player";

        // Use this for initialization
        void Start()
        {

        }

        IEnumerator Open()
        {
            Boolean opened = false;
            Quaternion target = Quaternion.Euler(0, DoorOpenAngle, 0);

            while (!opened)
            {
                transform.localRotation = Quaternion.Slerp(transform.localRotation, target, Time.deltaTime * smooth);

                if (Mathf.Abs(transform.localRotation.eulerAngles.y - target.eulerAngles.y) < 1f)
                {
                    opened = true;
                }

                else yield return new WaitForFixedUpdate();
            }


        }

        IEnumerator Close()
        {
            Boolean closed = false;
            Quaternion target = Quaternion.Euler(0, DoorCloseAngle, 0);

            while (!closed)
            {
                transform.localRotation = Quaternion.Slerp(transform.localRotation, target, Time.deltaTime * smooth);

                if (Mathf.Abs(transform.localRotation.eulerAngles.y - target.eulerAngles.y) < 1f)
                {
                    closed = true;
                }
                else yield return new WaitForFixedUpdate();
            }
        }

        // Update is called once per frame
        void Update()
        {

        }

        void OnTriggerEnter(Collider other)
        {
            if (other.tag == OpenForTag)
            {
                // Stopping first keeps an unfinished Close from fighting this Open when the object
                // returns mid-swing; it also ends every other coroutine on this component.
                StopAllCoroutines();
                StartCoroutine(Open());
            }
        }

        void OnTriggerExit(Collider other)
        {
            if (other.tag == OpenForTag)
            {
                StopAllCoroutines();
                StartCoroutine(Close());
            }
        }
    }
}
