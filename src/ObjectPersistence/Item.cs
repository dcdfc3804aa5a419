/*
 * A usable, purchasable item. Its effects are applied on use, and its lifetime follows a
 * Durability: before use it comes from the first effect, and after use from the matching active
 * effect in CYVERAGameState. Use applies every effect, then either subscribes removeSelfFromItems
 * to expiry and hooks the counter, or removes the item at once. Copies rebuild their effects from
 * the item store's template with the same Id, not from the source item. Purchase and visibility
 * depend on the two requirement lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace ObjectPersistence
{
    public class Item
    {
        public int Id;
        public ItemType ItemType;
        public Cost Cost;
        public bool Used;
        public bool CanUseFromHUB;
        public bool CanUseMidGame;
        public string Title;
        public string Description;
        public int DurabilityRating;
        public IEffect[] Effects;
        public IRequirement[] RequirementsForPurchase = new IRequirement[] { };
        public IRequirement[] RequirementsForVisibility = new IRequirement[] { };
        public string IconName;

        /// <summary>
        /// Before use it reads Effects[0], so an item with no effects throws here. After use it
        /// finds the active effect whose SourceItemID equals Id. If none exists, each call returns
        /// a new clone of the first effect's durability, which no stored object holds.
        /// </summary>
        public Durability Durability
        {
            get
            {
                if (!Used)
                {
                    return Effects[0].Durability;
                }
                IEffect activeEffect = CYVERAGameState.Instance.ActiveEffects.Find(delegate (IEffect e) { return e.SourceItemID == Id; });
                if (activeEffect == null)
                {
                    Debug.LogWarning("Can't find effect for item " + Title);
                    return Effects[0].Durability.Clone();
                }
                return activeEffect.Durability;
            }
        }


        public Item(Item item)
        {
            Copy(item);
        }

        /// <summary>
        /// The cost is cloned, but only the effects array is copied, so the effect objects are
        /// shared with the caller. Both requirement lists start empty, so the item counts as
        /// purchasable and visible.
        /// </summary>
        public Item(int id,
                    string title,
                    string description,
                    ItemType type,
                    bool fromHUB,
                    bool midgame,
                    string iconName,
                    int rating,
                    Cost cost,
                    IEffect[] effects)
        {
            Id = id;
            Title = title;
            Description = description;
            this.ItemType = type;
            CanUseFromHUB = fromHUB;
            CanUseMidGame = midgame;
            IconName = iconName;
            DurabilityRating = rating;
            this.Cost = cost.Clone();
            Effects = new IEffect[effects.Length];
            effects.CopyTo(Effects, 0);
        }


        public Item Clone()
        {
            return new Item(this);
        }

        /// <summary>
        /// Used is reset to false, and each requirement is cloned one by one. Effects are cloned
        /// from the store's template for the same Id rather than from item, so a copy never carries
        /// the source's active effect objects. The store must therefore hold a template for this
        /// Id.
        /// </summary>
        public void Copy(Item item)
        {
            this.ItemType = item.ItemType;
            CanUseFromHUB = item.CanUseFromHUB;
            CanUseMidGame = item.CanUseMidGame;
            Id = item.Id;
            Title = item.Title;
            Description = item.Description;
            DurabilityRating = item.DurabilityRating;
            IconName = item.IconName;
            Used = false;
            RequirementsForPurchase = new IRequirement[item.RequirementsForPurchase.Length];
            RequirementsForVisibility = new IRequirement[item.RequirementsForVisibility.Length];
            Item templateItem = DataManager.Instance.ItemStore.GetItemById(Id);
            Effects = new IEffect[templateItem.Effects.Length];

            for (int u = 0; u < RequirementsForPurchase.Length; u++)
            {
                RequirementsForPurchase[u] = item.RequirementsForPurchase[u].Clone();
            }

            for (int u = 0; u < RequirementsForVisibility.Length; u++)
            {
                RequirementsForVisibility[u] = item.RequirementsForVisibility[u].Clone();
            }

            for (int u = 0; u < Effects.Length; u++)
            {
                Effects[u] = templateItem.Effects[u].Clone();
            }
            this.Cost = item.Cost.Clone();
        }

        /// <summary>
        /// Purchasable items are always visible. Otherwise every visibility requirement must hold,
        /// and an empty list counts as visible.
        /// </summary>
        public bool IsVisible()
        {
            if (!IsPurchasable())
            {
                foreach (IRequirement requirement in RequirementsForVisibility)
                {
                    if (!requirement.IsMet())
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Every purchase requirement must hold; an empty list returns true.
        /// </summary>
        public bool IsPurchasable()
        {
            foreach (IRequirement requirement in RequirementsForPurchase)
            {
                if (!requirement.IsMet())
                    return false;
            }
            return true;
        }

        /// <summary>
        /// In playoffs a demotion-preventing item holds at least one point and keeps its
        /// subscription, so it outlasts the expiry until the playoffs end.
        /// </summary>
        private void removeSelfFromItems()
        {
            // Raising the count to at least 1 makes expired() report false. Clearing the flag
            // makes Durability.OnDurabilityOver keep this handler, so the check repeats on each
            // later event while the count stays below 1.
            if( SimManager.Instance.IsPlayoffs && !SimManager.Instance.EndOfPlayoffs )
            {
                foreach(IEffect effect in Effects)
                {
                    if(effect.EffectType == EffectType.PreventDemotionEffect)
                    {
                        Durability.currentAmount = Mathf.Max(1, Durability.currentAmount);
                        Durability.durabilityOverEventIsReadyToNull = false;
                        return;
                    }
                }
            }


            // Reached outside the playoff window, or when no effect prevents demotion: the handler
            // unsubscribes itself and the item leaves the game state.
            Durability.OnDurabilityOverEvent -= removeSelfFromItems;
            CYVERAGameState.Instance.RemoveItem(this);
        }

        /// <summary>
        /// Each effect is applied with the item's Id, which the Durability getter later uses to
        /// find the active effect. Used is still false while hooking, so the subscription goes on
        /// Effects[0]'s Durability object.
        /// </summary>
        public void Use()
        {
            foreach (IEffect effect in Effects)
            {
                effect.Apply(Id);
            }
            if (Durability != null)
            {
                Durability.OnDurabilityOverEvent += removeSelfFromItems;
                Durability.Hook();
                Used = true;
            }
            else
            {
                // With no durability, the item is used up at once.
                CYVERAGameState.Instance.RemoveItem(this);
            }
        }

        /// <summary>
        /// Makes the same subscription as Use without applying the effects. Calling it on an item
        /// that is already hooked adds a second subscription.
        /// </summary>
        public void Hook()
        {
            if (Durability != null)
            {
                Durability.OnDurabilityOverEvent += removeSelfFromItems;
                Durability.Hook();
            }
        }

        /// <summary>
        /// Reverses each effect, then takes the same removal path as expiry, so in the playoffs a
        /// demotion-preventing item stays in place.
        /// </summary>
        public void Remove()
        {
            foreach (IEffect effect in Effects)
            {
                effect.Remove();
            }
            removeSelfFromItems();
        }

        public XElement ToXElement(string elementName)
        {

            return null;
        }

        /// <summary>
        /// Replaces Effects with a copy of the array; the effect objects themselves are shared with
        /// the caller.
        /// </summary>
        public void AddActiveEffects(IEffect[] effects)
        {
            Effects = new IEffect[effects.Length];
            effects.CopyTo(Effects, 0);
        }

    }
}
