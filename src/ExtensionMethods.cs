using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public static class ExtensionMethods {
    /// <summary>
    /// Spreads the shorter sequence evenly through the longer one. Example: 5 and 2 give step
    /// floor(2.5)+1 = 3, so the result is s0 f0 f1 s1 f2 f3 f4. If the second is empty, the step is
    /// infinite and the first is copied as is. If both are empty, the result is empty.
    /// </summary>
    public static IEnumerable<T> Mix<T>(this IEnumerable<T> first, IEnumerable<T> second) {

        int firstCount = first.Count();
        int secondCount = second.Count();

        // Make sure we put longest list in first
        if (firstCount < secondCount) {
            IEnumerable<T> temp = first;
            first = second;
            second = temp;
            firstCount = first.Count();
            secondCount = second.Count();
        }

        // Number of items remaining in first list after evenly distributing all of second list
        // I add 1 since we insert item BEFORE getting to the end of the list each loop
        float step = Mathf.Floor((float)firstCount / secondCount) + 1f;

        int finalCount = firstCount + secondCount;
        List<T> final = new List<T>(finalCount);
        int fi = 0;
        int si = 0;
        int fsi = 0;

        for (; fi < finalCount; fi++) {
            // Once the shorter list runs out, the remaining slots all take from the longer one.
            if (fi % step == 0f && fsi < secondCount) {
                final.Add(second.ElementAt(fsi++));
            }
            else {
                final.Add(first.ElementAt(si++));
            }
        }
        return final;
    }
}
