/*
 * Declares UICentre, a non-public class with no members.
 */
using UnityEngine;

class UICentre {
}
