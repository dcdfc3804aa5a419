/*
 * Reads and writes SkillValue components on scene objects found by name. If the object or
 * component is missing, setting does nothing and getting returns 0.
 */
using UnityEngine;

	public class SkillContainer : MonoBehaviour 
	{

	public void SetSkillValue(string skillName, float raw, float value){
        // GameObject.Find searches active objects by name on every call and uses the first match.
        GameObject skillObj = GameObject.Find(skillName);
        if(skillObj != null)
        {
        SkillValue skillValueScript = skillObj.GetComponent<SkillValue>();
        if(skillValueScript != null)
        {
            skillValueScript.Raw = raw;
            skillValueScript.Value = value;
                }
            }

        
        
	}

        public float GetSkillValue(string skillName)
        {
            GameObject skillObj = GameObject.Find(skillName);
            if(skillObj != null)
            {
                SkillValue skillValueScript = skillObj.GetComponent<SkillValue>();
            if (skillValueScript != null)
            {
                return skillValueScript.Raw;
            }
            else
            {
                return 0f;
                }
                }
            else
            {
                return 0f;
            }
        }



	}
