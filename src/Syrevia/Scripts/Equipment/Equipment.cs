/*
 * An item that can be worn, giving quality-scaled bonuses to the five stats;
 * Character.SetCurrentStats adds the FullBonus values of equipped items.
 */
using System;
using UnityEngine;

namespace Synthesis {
  [CreateAssetMenu(menuName = "Synthesis/Equipment")]
  public class Equipment : Item {
    /// <summary>
    /// Declared with no members; the field below is still drawn as a mask through BitMask.
    /// </summary>
    [Flags]
    public enum EquipmentCategory { }
    [SerializeField]
    [BitMask(typeof(EquipmentCategory))]
    private EquipmentCategory category;
    public EquipmentCategory Category => category;
    /// <summary>
    /// The base bonuses have public setters, so other code can change them after the asset is
    /// created.
    /// </summary>
    [SerializeField]
    private int baseBonusAttack;
    public int BaseBonusAttack {
      get => baseBonusAttack;
      set => baseBonusAttack = value;
    }
    [SerializeField]
    private int baseBonusDefense;
    public int BaseBonusDefense {
      get => baseBonusDefense;
      set => baseBonusDefense = value;
    }
    [SerializeField]
    private int baseBonusHealth;
    public int BaseBonusHealth {
      get => baseBonusHealth;
      set => baseBonusHealth = value;
    }
    [SerializeField]
    private int baseBonusMana;
    public int BaseBonusMana {
      get => baseBonusMana;
      set => baseBonusMana = value;
    }
    [SerializeField]
    private int baseBonusSpeed;
    public int BaseBonusSpeed {
      get => baseBonusSpeed;
      set => baseBonusSpeed = value;
    }
    // The bonus an equipped item gives: its base bonus scaled by quality
    public int FullBonusAttack => Mathf.RoundToInt(BaseBonusAttack * QualityModifier);
    /// <summary>
    /// Example: base 7 at quality 50 gives 7 × 1.5 = 10.5, which Mathf.RoundToInt rounds to the
    /// even 10; base 9 gives 13.5, which rounds to 14.
    /// </summary>
    public int FullBonusDefense => Mathf.RoundToInt(BaseBonusDefense * QualityModifier);
    public int FullBonusHealth => Mathf.RoundToInt(BaseBonusHealth * QualityModifier);
    public int FullBonusMana => Mathf.RoundToInt(BaseBonusMana * QualityModifier);
    public int FullBonusSpeed => Mathf.RoundToInt(BaseBonusSpeed * QualityModifier);
  }
}
