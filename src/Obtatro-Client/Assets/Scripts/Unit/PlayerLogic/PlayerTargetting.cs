/*
 * Lets the player pick a unit with the mouse under a TargetRestriction. It reports the clicked
 * unit plus the extra units the restriction covers. StartTargetting stores the restriction and
 * chains the caller's click and undo callbacks with cleanup. While a restriction is set, Update
 * raycasts from the mouse each frame, GetTargets resolves the hovered unit into target lists, and
 * OnHover tints and rings them. A click or Escape goes to the callbacks, and LoseFocus and Done
 * then reset state. The selecting flag and highlighted list are static and shared by all
 * instances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CombatSystem.Systems;
using CombatSystem.UI;
using CombatSystem.Units.UnitComponents;
using Library.Art;
using UnityEngine;

namespace CombatSystem.Units.PlayerLogic
{
    public class PlayerTargetting : MonoBehaviour
    {
        [SerializeField] private GameObject highlightZonePrefab;

        List<GameObject> highlightZoneInstances = new List<GameObject>();

        /// <summary>
        /// Set by StartTargetting; cleared at once on Escape, or at the end of the frame after
        /// Done.
        /// </summary>
        private static bool currentlySelecting;
        public static bool CurrentlySelecting => currentlySelecting;

        static List<GameObject> highlightedUnits = new List<GameObject>();

        public static List<GameObject> HighlightedUnits => highlightedUnits;

        TargetRestriction currentRestriction;

        
        Action<GameObject, List<GameObject>> onClick;
        Action onEsc;

        private Camera cam;
        /// <summary>
        /// Unit whose highlight is up. Update and GetTargets skip rebuilding while the mouse stays
        /// on it and no click happens.
        /// </summary>
        private GameObject focus;

        private Team ourTeam;


        void Awake()
        {
            cam = CombatCamera.Instance.GetComponent<Camera>();

            TargetRestriction example = new TargetRestriction();
            example.Type = TargetRestriction.TargetType.EnemyArea;
            example.Range = 3f;
        }



        /// <summary>
        /// Caller callbacks run first, then cleanup. On Escape: undo, then the flag reset, then
        /// LoseFocus. On click, the effect function gets the target and list before LoseFocus and
        /// Done run.
        /// </summary>
        public void StartTargetting(Action /*unit selected*/ OnUndo, Action< GameObject, List<GameObject> > StartEffectsFunction, TargetRestriction Restriction)
        {
            onEsc = OnUndo;
            onEsc += () => { PlayerTargetting.currentlySelecting = false; };
            onEsc += LoseFocus;

            onClick = StartEffectsFunction;
            onClick += (a, b) => { LoseFocus();  };
            onClick += (a, b) => { Done(); };

            currentRestriction = Restriction;
            currentlySelecting = true;
        }

        /// <summary>
        /// This leaves the restriction set, so Update reacts to the mouse and Escape until Done
        /// clears it. If primaryTarget is already the focus and no click happens this frame, the
        /// list comes back empty.
        /// </summary>
        public List<GameObject> GetTargetsInRange(GameObject primaryTarget, TargetRestriction restriction)
        {
            currentRestriction = restriction;
            return GetTargets(primaryTarget.GetComponent<TeamComponent>());
        }


        void Update()
        {
            if (currentRestriction != null && Input.GetKeyDown(KeyCode.Escape))
            {
                //Callback for unit selected
                onEsc?.Invoke();
                Done();
            }

            // Self restrictions skip the raycast, so only Escape ends them here.
            if (currentRestriction == null || currentRestriction.Type == TargetRestriction.TargetType.Self) return;

            //Raycast from camera to Mouse
            foreach (RaycastHit hit in Physics.RaycastAll(cam.ScreenPointToRay(Input.mousePosition + Vector3.forward)))
            {
                // The first hit whose object or a parent has a TeamComponent decides the frame.
                TeamComponent target = hit.transform.GetComponentInParent<TeamComponent>();

                if (target != null)
                {
                    if (focus == target.gameObject && !Input.GetMouseButtonDown(0)) return;

                    //Get a list from the raycast where the unit and any relevant nearby units are,
                    List<GameObject> AOETargets = GetTargets(target);

                    if (!TeamMatchesTarget(target))
                        return;


                    if (Input.GetMouseButtonDown(0))
                    {
                        // onClick's later handlers run LoseFocus and Done, so the next frame does
                        // nothing.
                        onClick(target.gameObject, AOETargets);
                        return;
                    }
                    else
                    {
                        OnHover(target.gameObject, AOETargets);
                    }



                    return;
                }
            }

            // Reached when no hit carries a TeamComponent, so leaving every unit drops the
            // highlight.
            LoseFocus();
        }

        /// <summary>
        /// Returns only the secondary targets; team-wide lists drop the hovered unit. It also
        /// switches focus, clearing the previous highlight, but sets focus only if every check
        /// passes.
        /// </summary>
        List<GameObject> GetTargets(TeamComponent teamComponent)
        {
            List<GameObject> targets = new List<GameObject>();


            //Unfocus a target
            if (focus != null && focus != teamComponent.gameObject )
                LoseFocus();
            //Focus doesn't need to change
            else if (focus == teamComponent.gameObject && !Input.GetMouseButtonDown(0))
                return targets;    

            if (!TeamMatchesTarget(teamComponent))
                return targets;

            //No targets if trying to select a dead team member of a not allowed type
            if (!currentRestriction.CanTargetDead && teamComponent.GetComponent<HealthComponent>() != null &&
                teamComponent.GetComponent<HealthComponent>().Dead)
                return targets;


            List<GameObject> alliesAndEnemies = teamComponent.OurTeam.UnitInstances;

            //Enemy AOE
            if (currentRestriction.Type == TargetRestriction.TargetType.EnemyArea)
            {
                foreach (GameObject unit in alliesAndEnemies)
                {
                    // Squared distances avoid a square root. Example: Range 3 compares with 9; a
                    // unit 2 away (4) is in, and a unit exactly 3 away (9) is out.
                    if (Vector3.SqrMagnitude(
                            unit.transform.position - teamComponent.transform.position) < currentRestriction.Range * currentRestriction.Range
                        && unit != teamComponent.gameObject)
                        targets.Add(unit);

                }
            }

            //All enemies
            if (currentRestriction.Type == TargetRestriction.TargetType.AllEnemies || currentRestriction.Type == TargetRestriction.TargetType.All)
            {
                foreach (GameObject unit in alliesAndEnemies)
                {
                        targets.Add(unit);
                }

                targets.Remove(teamComponent.gameObject);
            }


            //All teammates, or for All the other team
            if (currentRestriction.Type == TargetRestriction.TargetType.AllAllies || currentRestriction.Type == TargetRestriction.TargetType.All)
            {
                // For All, this adds the hovered unit's opposing team on top of its own team,
                // gathered above; for AllAllies it adds the hovered unit's own team.
                foreach (GameObject unit in currentRestriction.Type == TargetRestriction.TargetType.All ? teamComponent.EnemyTeam.UnitInstances : alliesAndEnemies)
                {
                    if (unit != null)
                        targets.Add(unit);
                }

                targets.Remove(teamComponent.gameObject);
            }


            focus = teamComponent.gameObject;

            return targets;
        }

        void OnHover(GameObject centerTarget, List<GameObject> otherTargets)
        {
            // The static list gets the centre unit and the others, each tinted white until
            // LoseFocus restores it.
            HighlightedUnits.Add(centerTarget);

            HighlightedUnits.AddRange(otherTargets);

            foreach(GameObject unit in HighlightedUnits)
            {
                if(unit != null)
                    unit.GetComponentInChildren<MaterialColorWithFlash>().FlashColor =
                        Color.white;

            }

            MakeHighlight(centerTarget.transform);

            // Only AllAllies and AllEnemies ring every unit; other types ring just the centre.
            if(currentRestriction.Type == TargetRestriction.TargetType.AllAllies || currentRestriction.Type==TargetRestriction.TargetType.AllEnemies)
            {
                foreach(GameObject otherUnit in otherTargets)
                {
                    MakeHighlight(otherUnit.transform);
                }
            }

            TurnOrderUI.Instance.UpdateUI();
        }

        void MakeHighlight(Transform target)
        {
            GameObject zone = Instantiate(highlightZonePrefab);
            highlightZoneInstances.Add(zone);
            zone.transform.position = target.position;
            Vector3 originalScale = zone.transform.localScale;

            // Range widens the ring on x and z, never below 1: Range 3 makes it three times wider,
            // and Range 0.5 keeps the prefab size.
            float scale = Mathf.Max(currentRestriction.Range, 1f);
            zone.transform.localScale = new Vector3(originalScale.x*scale, originalScale.y, originalScale.z*scale);
        }

        void LoseFocus()
        {
            focus = null;

            foreach (GameObject unit in HighlightedUnits)
            {
                if (unit != null)
                {
                    MaterialColorWithFlash mat =
                        unit.GetComponentInChildren<MaterialColorWithFlash>();

                    if (mat != null)
                        mat.FlashColor =
                            mat.Color;
                }
            }
            HighlightedUnits.Clear();

            foreach(GameObject instance in highlightZoneInstances)
            {
                Destroy(instance);
            }


            // LoseFocus can run several times in one frame, and each call queues its own
            // end-of-frame UI refresh.
            StartCoroutine(LoseFocusRoutineForEndOfFrame());

        }

        IEnumerator LoseFocusRoutineForEndOfFrame()
        {

            yield return new WaitForEndOfFrame();

            TurnOrderUI.Instance.UpdateUI();
        }

        void Done()
        {
            // Input handling stops at once, but currentlySelecting stays true until the frame
            // ends, so code reading it later this frame still sees a selection.
            currentRestriction = null;
            StartCoroutine(DoneRoutineForEndOfFrame());
        }

        IEnumerator DoneRoutineForEndOfFrame()
        {

            yield return new WaitForEndOfFrame();

            currentlySelecting = false;
            TurnOrderUI.Instance.UpdateUI();
        }

        /// <summary>
        /// Compares the hovered unit's team with the team holding this GameObject. On the same
        /// team, enemy-type restrictions fail; on the other team, ally and Self restrictions fail.
        /// </summary>
        bool TeamMatchesTarget(TeamComponent team)
        {

            if (team.OurTeam.UnitInstances.Contains(this.gameObject))
            {
                if (currentRestriction.Type == TargetRestriction.TargetType.AllEnemies ||
                    currentRestriction.Type == TargetRestriction.TargetType.EnemyArea ||
                    currentRestriction.Type == TargetRestriction.TargetType.SingleEnemy)
                {
                    //When we are on the enemy team but targeting enemies, don't highlight!
                    return false;
                }

                return true;


            }
            else
            {
                //If we are on player team but targeting player team, don't highlight!
                if (currentRestriction.Type == TargetRestriction.TargetType.AllAllies ||
                    currentRestriction.Type == TargetRestriction.TargetType.SingleAlly ||
                    currentRestriction.Type == TargetRestriction.TargetType.Self)
                {
                    return false;
                }

                return true;
            }
        }
    }
}
