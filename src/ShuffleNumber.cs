/*
 * Holds a permutation of 0..totalCount−1. The shuffle runs totalCount times, each time appending a
 * randomly chosen element to the end and then removing it from its old position.
 */
using UnityEngine;
using System.Collections.Generic;


public class ShuffleNumber {

  List<int> randomIndex;

  public ShuffleNumber(int totalCount) {
    randomIndex = new List<int>();

    for (int i = 0; i < totalCount; i++) {
      randomIndex.Add(i);
    }

    Shuffle();
  }

  public void Shuffle() {
    int totalCount = randomIndex.Count;   // 공을 굴릴 횟수
    for (int i = 0; i < totalCount; i++) {
      int pickedIndex = Random.Range(0, totalCount);
      // The copy is appended before the original is removed, so pickedIndex still points at the
      // original when RemoveAt runs.
      randomIndex.Add(randomIndex[pickedIndex]);
      randomIndex.RemoveAt(pickedIndex);
    }
  }

  public int GetNumberByIndex(int index) {
    // An index at or beyond the count returns 0, which looks the same as a shuffled value of 0.
    if (randomIndex.Count <= index) {
      return 0;
    }

    return randomIndex[index];
  }

}
