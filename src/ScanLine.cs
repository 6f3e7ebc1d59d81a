/*
 * Shows or hides the scan-line object by setting its active state.
 */
using UnityEngine;


        /// <summary>
        /// 是否显示扫描条
        /// </summary>
        public class ScanLine : MonoBehaviour
        {
            public GameObject scan;
            public  void ShowScanLine(bool enable)
            {
                scan.SetActive(enable);
            }
        }
