/*
 * Writes the UI manager's money to a text field each frame, prefixed with "$".
 */
using UnityEngine;
using UnityEngine.UI;

public class Data_金额 : MonoBehaviour
{
    public Text 金额;

    private void Start()
    {
        
    }

    private void Update()
    {
        if(金额 != null)
        {
            金额.text = "$" + Find.Get画布管理器().金额.ToString();
        }
    }
}
