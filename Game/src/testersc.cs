/*
 * Decodes JSON from the aaa field on Start and logs its campaign value as an error when it is
 * non-empty.
 */
using UnityEngine;
using System;
using Unibill.Impl;
using System.Collections.Generic;

public class testersc : MonoBehaviour
{
    public string aaa;


    // Use this for initialization
    void Start()
    {
        // Drops the first five characters: "12345{...}" becomes "{...}". A null value or one
        // shorter than five characters throws here.
        aaa = aaa.Substring(5, aaa.Length - 5);
        Dictionary<string, object> dict = (Dictionary<string, object>)Unibill.Impl.MiniJSON.jsonDecode(aaa);
        string campaign = (string)dict["campaign"];

        if (!String.IsNullOrEmpty(campaign))
        {
            Debug.LogError(campaign);
        }
    }

    private void Update()
    {
    }
}
