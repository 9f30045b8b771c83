/*
 * In Awake, creates an EventSystem object with a force-active StandaloneInputModule when the scene
 * has none, so UI input still works.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventSystemChecker : MonoBehaviour
{
    void Awake()
    {
        if (!FindObjectOfType<EventSystem>())
        {
            var eventSystem = new GameObject("EventSystem");
            eventSystem.AddComponent<EventSystem>();
            eventSystem.AddComponent<StandaloneInputModule>().forceModuleActive = true;
        }
    }
}
