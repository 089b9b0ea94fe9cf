/*
 * Turns each left click that the UI does not block into a throw, passing the direction of the main
 * camera's ray through the mouse position to the core controller.
 */
using UnityEngine;
using OHM.UnityToolkit;

/// <summary>
/// Input controller.
/// </summary>
public class InputController : MonoBehaviour
{
    #region Fields And Properties

    [SerializeField]
    CoreController core;

    #endregion

    private void Update()
    {
        if(Input.GetMouseButtonDown(0) && !UIUtils.IsInputBlocked(Input.mousePosition))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            core.Throw(ray.direction);
        }
    }
}
