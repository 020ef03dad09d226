/*
 * A play screen that registers itself as the static instance on Awake and clears it on destroy,
 * and reads or sets the active state of its control objects by index.
 */
using System;
using System.Linq;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace Assets.Code.Screens.PlayScreen {
  [Serializable]
  public class PlayUIInit {
    public GameObject pauseButtonGO;
  }

  public class PlayScreen : MonoBehaviour {
    public static Option<PlayScreen> instance { get; private set; }

    public GameObject[] controls;
    public PlayUIInit playUIInit;

    void Awake() => instance = this.some();
    void OnDestroy() => instance = F.none<PlayScreen>();

    public bool[] getActiveControls => controls.Select(c => c.activeSelf).ToArray();

    /// <summary>
    /// active needs at least as many entries as controls: fewer throws IndexOutOfRangeException,
    /// and extra ones are ignored.
    /// </summary>
    public void setControlsActive(params bool[] active) {
      for (var i = 0; i < controls.Length; i++) controls[i].SetActive(active[i]);
    }
  }
}
