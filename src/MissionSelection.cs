/*
 * Holds inspector-assigned references for each mission's UI; Start does nothing yet.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MissionSelection : MonoBehaviour
{
  [SerializeField]
  private List<Mission> missions;

  private void Start()
  {
  }

  /// <summary>
  /// Groups one mission's object, lock icon, progress bar and percentage label.
  /// </summary>
  [Serializable]
  public class Mission
  {
    [SerializeField]
    private string name;
    public GameObject _Object;
    public Image lockImage;
    public Image progressBar;
    public Text percentage;
  }
}
