/*
 * Hooks two Inspector-assigned UI buttons to the Change1 and Change2 handlers when the component
 * awakes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class Test : MonoBehaviour
{   
    public Button button1;
    public Button button2;
    public int startCarID;
    public int carID;
    public List<int> listCarsID = new List<int>();

    private void Awake() 
    {
      Init();
    }

    private void Init()
    {
      // Both button fields must be assigned before Awake runs, or reading onClick throws.
      button1.onClick.AddListener(() => {Change1(); });
      button2.onClick.AddListener(() => {Change2(); });
    }
    public void Change1()
    {
    }
    public void Change2()
    {
    }
}
