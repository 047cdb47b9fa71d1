/*
 * Base component that exposes a protected controller-to-patterns map through
 * GetListDefaultController. RegisterControllerConfig and both virtual setters have empty bodies
 * here.
 */
using System.Collections.Generic;
using UnityEngine;

public class DefaultConfig : MonoBehaviour
{
    protected Dictionary<ControllerID, List<Pattern>> listDefaultController;
    public void RegisterControllerConfig()
    {        
    }


    ///Get-Set
    public Dictionary<ControllerID, List<Pattern>> GetListDefaultController()
    {
        return listDefaultController;
    }
    public virtual void SetDefaultControllerConfig(object param)
    {
    }

    public virtual void SetDefaultSettingConfig()
    {
    }
}
