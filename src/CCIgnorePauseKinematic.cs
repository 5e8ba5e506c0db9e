using UnityEngine;

// Marks a body that keeps its isKinematic through a pause (see CCObject.OnPause).
public class CCIgnorePauseKinematic : MonoBehaviour
{
}
