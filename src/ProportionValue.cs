/*
 * Picks an int item at random, with each item's chance set by an integer weight out of 100.
 * ChooseByProporsion fills a 100-slot table and samples one slot, while ChooseByWeight walks a
 * running sum of weights against one draw from 0 to 99.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProportionValue {
    private System.Random random = new System.Random();
    private List<ProportionType> proportions = new List<ProportionType>();

    public void Add(int proportion, int val) {
        proportions.Add(new ProportionType(proportion, val));
    }

    public int ChooseByProporsion() {
        // Each item fills as many slots as its weight, e.g. weights 30 and 70 give 30 slots of the
        // first item and 70 of the second; slots left unfilled keep 0.
        int[] intervals = new int[100];

        int index = 0;
        for (int i = 0; i < proportions.Count; i++) {
            for (int j = 0; j < proportions[i].proportion; j++) {
                intervals[index] = proportions[i].item;
                index++;
            }
        }

        return intervals[random.Next(0, intervals.Length)];
    }

    public int ChooseByWeight() {
        int i;

        int rand = random.Next(100);
        int currentProb = 0;
        // The last item is never tested and takes whatever the earlier weights leave, e.g. with
        // weights 30 and 70, draws 0 to 29 pick the first and 30 to 99 fall through to the last.
        for (i = 0; i < proportions.Count - 1; i++) {
            currentProb += proportions[i].proportion;
            if (rand < currentProb)
                return proportions[i].item;
        }
        return proportions[proportions.Count - 1].item;

    }

    public void Clear() {
        proportions.Clear();
    }
}

public class ProportionType {
    public int proportion;
    public int item;

    public ProportionType(int prop, int it) {
        this.proportion = prop;
        this.item = it;
    }
}
