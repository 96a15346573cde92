/*
 * Holds a unit's buffs keyed by name, plus the active stance. It ticks their durations on three of
 * the unit's events: turn start, after its attacks are scaled, and after it defends. A buff ends
 * by raising its OnBuffEnd, and it leaves the dictionary only through Remove.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CombatSystem.Units.UnitComponents
{
    public class BuffManager : MonoBehaviour
    {

        private Dictionary<string, Buff> buffs = new Dictionary<string, Buff>();

        private Buff activeStance;
        private Action<GameObject> onStanceChange;

        public Action<GameObject> OnStanceChange
        {
            get
            {
                return onStanceChange;
            }

            set
            {
                onStanceChange = value;
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            // TurnTakingComponent, AttackFactoryComponent and ReceiveAttackComponent must be on
            // the same object, because their events are subscribed here without null checks.
            TurnTakingComponent turnTaking = GetComponent<TurnTakingComponent>();
            turnTaking.OnTurnStart += OnTurnStart;

            AttackFactoryComponent factory = GetComponent<AttackFactoryComponent>();
            factory.PostStatScalingEvents += OnAttack;

            ReceiveAttackComponent receiver = GetComponent<ReceiveAttackComponent>();
            receiver.PostDefenseEvents += OnAttackReceived;
        }

        public void Add(string key, Buff newBuff)
        {
            // On a duplicate key, the new buff object is dropped after Merge and its Add hook
            // never runs.
            if (buffs.ContainsKey(key))
            {
                buffs[key].Merge(newBuff, gameObject);
            }
            else
            {
                buffs.Add(key, newBuff);
                newBuff.Add(gameObject);
            }
        }

        public void AddStance(string key, Buff newStanceBuff)
        {
            // Fires before the swap when there is no stance or the name differs; reapplying the
            // same stance only merges.
            if (activeStance == null || newStanceBuff.BuffNameKey != activeStance.BuffNameKey)
            {
                OnStanceChange?.Invoke(gameObject);
            }

            activeStance = newStanceBuff;
            Add(key, newStanceBuff);
        }

        public void Remove(string key)
        {
            // Drops the entry only; the buff's own Remove hook is not called here.
            buffs.Remove(key);
        }

        public void OnTurnStart(GameObject obj)
        {
            TickAllOnMatchingType(Buff.BuffDurationType.Turn);
        }

        public void OnAttack(List<Attack> attacks, bool preview)
        {
            TickAllOnMatchingType(Buff.BuffDurationType.Attack);
        }

        public void OnAttackReceived(Attack attack)
        {
            TickAllOnMatchingType(Buff.BuffDurationType.AttackReceive);
        }

        private void TickAllOnMatchingType(Buff.BuffDurationType type)
        {
            // The values list is rebuilt on every pass, so entries removed by OnBuffEnd handlers
            // are seen. The active stance never ticks.
            for (int i = 0; i < buffs.Count; i++)
            {
                Buff buff = buffs.Values.ToList()[i];
                if (buff != activeStance && buff.DurationType == type && buff.Tick(gameObject))
                {
                    // Steps back so index i is examined again, on the assumption that the ended
                    // buff was removed and the next one moved into its place.
                    i--;
                }
            }
        }

        public List<Buff> GetBuffsAndDebuffs()
        {
            return buffs.Values.ToList();
        }

        public List<Buff> GetCleansableBuffs(int maxNumber = int.MaxValue, bool random = true)
        {
            List<Buff> possibles = new List<Buff>();
            foreach (Buff b in buffs.Values)
            {
                if (b.Cleanseable)
                {
                    possibles.Add(b);
                }
            }

            // Trims the candidates to maxNumber: with 5 cleansable buffs, maxNumber 2 and random
            // false, the first three are dropped and the last two returned.
            while (possibles.Count > maxNumber)
            {
                if (random)
                {
                    possibles.RemoveAt(UnityEngine.Random.Range(0, possibles.Count));

                }
                else
                {
                    possibles.RemoveAt(0);
                }
            }

            return possibles;
        }

        public List<Buff> GetPurgeableBuffs(int maxNumber = int.MaxValue, bool random = true)
        {
            List<Buff> possibles = new List<Buff>();
            foreach (Buff b in buffs.Values)
            {
                if (b.Purgeable)
                {
                    possibles.Add(b);
                }
            }
            while (possibles.Count > maxNumber)
            {
                if (random)
                {
                    // Random.Range with int bounds excludes the upper bound, so the removed index
                    // is always within the list.
                    possibles.RemoveAt(UnityEngine.Random.Range(0, possibles.Count));

                }
                else
                {
                    possibles.RemoveAt(0);
                }
            }

            Debug.Log(possibles.Count);
            return possibles;
        }

        public void PurgeX(int count, bool random = true)
        {
            foreach (Buff b in GetPurgeableBuffs(count, random))
            {
                Debug.Log("ff");
                // Purging only raises the end event; the buff leaves the dictionary only if a
                // handler removes it.
                b.OnBuffEnd?.Invoke(gameObject);
            }
        }

        public void CleanseX(int count, bool random = true)
        {
            foreach (Buff b in GetCleansableBuffs(count, random))
            {
                b.OnBuffEnd?.Invoke(gameObject);
            }
        }
    }
}
