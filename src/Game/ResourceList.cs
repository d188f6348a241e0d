using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace game
{
    // Amounts of resources by their sprite: a price, an income, the player's stock.
    [Serializable]
    public class ResourceList : Dictionary<Sprite, int>
    {
        public static Sprite[] BaseResources { get; set; }

        public ResourceList()
        {
        }

        // Every base resource, with the given amounts in their order and 0 for the rest: (-20) is 20 food
        // less; the player's stock starts as (new int[0]).
        public ResourceList(params int[] amounts)
        {
            for (var i = 0; i < BaseResources.Length; i++)
            {
                this[BaseResources[i]] = i < amounts.Length ? amounts[i] : 0;
            }
        }

        public static ResourceList operator +(ResourceList a, ResourceList b)
        {
            var sum = a.Copy();
            foreach (var r in b)
            {
                sum.AddResource(r.Key, r.Value);
            }
            return sum;
        }

        public void AddResource(Sprite res, int count)
        {
            this[res] = (TryGetValue(res, out var held) ? held : 0) + count;
        }

        public void RemResourceList(ResourceList list)
        {
            foreach (var r in list)
            {
                AddResource(r.Key, -r.Value);
            }
        }

        public bool IsEmpty() => Values.All(v => v == 0);

        public ResourceList Copy()
        {
            var copy = new ResourceList();
            foreach (var r in this)
            {
                copy[r.Key] = r.Value;
            }
            return copy;
        }

        // Only the base resources float up as income text; items such as keys or spheres do not.
        public static bool IsNeedShow(Sprite res) => BaseResources.Contains(res);
    }

    public interface IPlayerResourcesInterface
    {
        ResourceList Resources { get; }

        bool EnoughResources(ResourceList price);

        bool PayPrice(ResourceList price);

        void AddResources(ResourceList res);

        void AddResources(ResourceList res, Vector3 incomeTextPos);
    }
}
