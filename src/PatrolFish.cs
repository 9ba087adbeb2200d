/*
 * A PatrolObject subtype that adds no behaviour of its own.
 */
using UnityEngine;

public class PatrolFish : PatrolObject {

}
