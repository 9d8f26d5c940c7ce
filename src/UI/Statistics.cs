/*
 * On Start, fills a RawImage with a test plot. It builds twenty series of ten random values,
 * clears the plot, then shifts one new value into each series and draws it in a random color.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class Statistics : MonoBehaviour
    {
        [SerializeField] RawImage rawImage;
        [SerializeField] ComputeShader computeShader;
        Ploter ploter;

        List<float>[] temp = new List<float>[20];
        private void Start()
        {
            ploter = new Ploter(computeShader, 1000, 1000, rawImage);


            for (int i = 0; i < temp.Length; i++)
            {
                temp[i] = new List<float>();
                for (int j = 0; j < 10; j++)
                {
                    temp[i].Add(Random.value);
                }
            }
            ploter.Clear();
            for (int i = 0; i < temp.Length; i++)
            {
                // Drops the oldest value and appends a new one, which keeps each series at ten
                // entries.
                temp[i].RemoveAt(0);
                temp[i].Add(Random.value);
                ploter.Plot(10, temp[i].ToArray(), Random.ColorHSV(), 0, 1);
            }

        }


        private void Update()
        {

        }
    }
}
