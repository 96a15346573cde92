/*
 * A singleton top-down player controller. Each frame, if any EscapeToBack UI is open or a dialog
 * is active, it freezes the agent and uses the default cursor. Otherwise it casts a ray from the
 * mouse and walks the hits, nearest first. A clickable that accepts a held left-button click ends
 * the frame. Otherwise the cursor is set by the hit's tag, and the first hit tagged Ground,
 * Interactable or Enemy ends the scan. If the button is held, that hit's point becomes the move
 * target.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Overworld.TopDownCharacterControls.Clickables;

namespace Overworld.TopDownCharacterControls
{
    public class PlayerController : MonoBehaviour
    {
        [SerializeField] private Camera aimCamera;
        
        [SerializeField] private Texture2D enemyCursor;
        [SerializeField] private Texture2D interactableCursor;
        [SerializeField] private Texture2D defaultCursor;

        /// <summary>
        /// Set in Awake. Other scripts read its transform every frame for their distance checks, so
        /// it must exist before they update.
        /// </summary>
        public static PlayerController Instance;

        void Awake()
        {
            Instance = this;
        }

        void Update()
        {
            if (Library.UI.EscapeToBack.uis.Count > 0 || Dialog.DialogUI.DialogActive())
            {
                // Setting the destination to the current position clears the old target, so the
                // player does not walk off once the UI closes. MoveTo sets isStopped back to
                // false.
                GetComponent<NavMeshAgent>().destination = transform.position;
                GetComponent<NavMeshAgent>().isStopped = true;
                GetComponent<Rigidbody>().isKinematic = true;
                Cursor.SetCursor(defaultCursor, Vector2.zero, CursorMode.Auto);
            }
            else
            {
                var hits = Physics.RaycastAll(aimCamera.ScreenPointToRay(Input.mousePosition + Vector3.forward), 1000000f).ToList();
                hits.OrderBy(hit => hit.distance);
                // Sorted by increasing distance, so nearer objects are checked before farther
                // ones.
                foreach (var hit in hits.OrderBy(hit => hit.distance)) {
                    // A hit without a transform ends this frame's processing.
                    if (hit.transform == null)
                    {
                        return;
                    }
                    var clickable = hit.transform.GetComponent<IOverlworldClickable>();
                    bool clicked = false;
                    if (clickable != null)
                    {
                        // GetMouseButton is true every frame the button is held, not just on the
                        // press. Holding it over a clickable keeps offering it the click.
                        if(Input.GetMouseButton(0)) {
                            clicked = clickable.Click(gameObject, OnDone);
                        }                        
                    }
                    // A clickable that accepted the click ends the frame, so no movement happens
                    // on the same frame.
                    if(clicked)
                    {
                        Cursor.SetCursor(defaultCursor, Vector2.zero, CursorMode.Auto);
                        Disable();
                        return;
                    }
                    else
                    {
                        // The cursor is set for every hit examined, so the last one examined
                        // decides it. For example, an untagged object in front of an Interactable
                        // still leaves the interactable cursor.
                        if (hit.transform.tag.Equals("Interactable"))
                        {
                            Cursor.SetCursor(interactableCursor, Vector2.zero, CursorMode.Auto);
                        }
                        else if (hit.transform.tag.Equals("Enemy"))
                        {
                            Cursor.SetCursor(enemyCursor, Vector2.zero, CursorMode.Auto);
                        }
                        else
                        {
                            Cursor.SetCursor(defaultCursor, Vector2.zero, CursorMode.Auto);
                        }

                        // Hits with other tags let the scan pass through to farther objects. The
                        // first hit with one of these tags stops it, so anything behind it is
                        // ignored.
                        if (hit.transform.tag.Equals("Ground") || hit.transform.tag.Equals("Interactable") || hit.transform.tag.Equals("Enemy"))
                        {
                            if (Input.GetMouseButton(0))
                            {
                                // Holding the button over ground keeps updating the destination to
                                // the point under the cursor.
                                MoveTo(hit.point);
                            }
                            break;                            
                        }
                        
                    }
                }
            }
        }

        private void MoveTo(Vector3 target)
        {
            // Undoes the kinematic and stopped state set while a UI was open.
            GetComponent<Rigidbody>().isKinematic = false;
            GetComponent<NavMeshAgent>().isStopped = false;
            GetComponent<NavMeshAgent>().destination = target;
        }

        private void Disable()
        {

        }

        /// <summary>
        /// Passed to clickables as their done callback.
        /// </summary>
        private void OnDone()
        {
            ReEnable();
        }

        private void ReEnable()
        {

        }
    }
}
