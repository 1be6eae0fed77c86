/*
 * Fires random lightning: ActivateThunder switches this object's Animator and sets the chance, and
 * each SpawnThunder call may flash the scene light and play one or two bolt particle systems at
 * random horizontal spots.
 */
using UnityEngine;
using DG.Tweening;
using AdmobAdLib;
using System.Linq;

using UnityEngine.UI;

public class ThunderController : MonoBehaviour
{   
    public ParticleSystem[] Thunderbolts;

    float ThunderChance;
    
    void Awake()
    {
    }
    public void ActivateThunder(bool param, float chance = 0.2f) {        
        GetComponent<Animator>().enabled = param;
        ThunderChance = chance;
    }
    public void SpawnThunder() {
        if(Random.value < ThunderChance) {
            var index = Random.Range(0, Thunderbolts.Length);
            var seq = DOTween.Sequence();
            seq.Append(WeatherController.Instance.GeneralLight.DOIntensity(0.5f, 0.1f));
            // SetLoops applies to the whole sequence, so the light drops to 0.5 and back to the
            // intensity read at this call, twice.
            seq.Append(WeatherController.Instance.GeneralLight.DOIntensity(WeatherController.Instance.GeneralLight.intensity, 0.1f)).SetLoops(2);
            
            InitThunder(index);
            // A second bolt is half as likely as the first: with chance 0.2 it is 0.1 after a
            // strike, 0.02 overall. It uses the other index of 0 and 1.
            if(Random.value < ThunderChance * 0.5f) {           
                index = (index+1) % 2;
                InitThunder(index);
            }
        }
    }
    void InitThunder(int index) {        
        Thunderbolts[index].transform.localPosition = Vector3.right * Random.Range(GetScreen.left+2, GetScreen.right-2);
        Thunderbolts[index].Play();        
    }    
}
