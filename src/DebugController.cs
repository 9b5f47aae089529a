/*
 * At start, prints three distinct digits from 0 to 9 for each of 15 dates. For each date,
 * System.Random is seeded with the year, month and day joined as decimal text.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

public class DebugController : MonoBehaviour {

    public tk2dTextMesh text;
	// Use this for initialization
	void Start () {

        List<int> alph = new List<int> { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };

        DateTime date = System.DateTime.Today;

        string str = string.Empty;
        str += date.Year;
        str += date.Month;
        str += date.Day;

        System.Random rand = new System.Random(int.Parse(str));

        string final = string.Empty;

        for (int i = 0; i < 15; i++) {
            // Adds i to the date from the previous pass rather than to today, so the offsets from
            // today build up as 0, 1, 3, 6, 10 and so on.
            date = date.AddDays(i);

            str = string.Empty;
            str += date.Year;
            str += date.Month;
            str += date.Day;

            rand = new System.Random(int.Parse(str));

            alph = new List<int> { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };

            // Each drawn digit is removed from alph, so the three digits on one line are always
            // different.
            for (int j = 0; j < 3; j++) {
                int num = rand.Next(0, alph.Count);
                final += alph[num] + ",";
                alph.RemoveAt(num);
            }

            print(final);

            final = string.Empty;
        }

        

    }
}
