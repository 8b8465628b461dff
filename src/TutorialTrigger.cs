/*
 * An empty MonoBehaviour with no fields, messages or methods of its own.
 */
using UnityEngine;

public class TutorialTrigger : MonoBehaviour
{
}
