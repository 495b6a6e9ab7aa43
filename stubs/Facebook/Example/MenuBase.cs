// Stand-in for the Facebook SDK example menus' base class: draws through GetGui and logs results.
using UnityEngine;

namespace Facebook.Unity.Example
{
    public abstract class MenuBase : MonoBehaviour
    {
        public string LastResponse { get; protected set; }

        protected abstract void GetGui();

        protected void OnGUI()
        {
            GetGui();
        }

        protected bool Button(string label)
        {
            return GUILayout.Button(label);
        }

        protected void HandleResult(IResult result)
        {
            if (result == null)
            {
                LastResponse = "Null response";
            }
            else if (!string.IsNullOrEmpty(result.Error))
            {
                LastResponse = "Error: " + result.Error;
            }
            else if (result.Cancelled)
            {
                LastResponse = "Cancelled";
            }
            else
            {
                LastResponse = result.RawResult;
            }
            Debug.Log(LastResponse);
        }
    }
}
