/*
 * Base MonoBehaviour that turns map property strings into field values by reflection and gates
 * per-frame updates on the game's pause state. Start caches the stats manager and calls CCStart.
 * Update and FixedUpdate forward to CCUpdate and CCFixedUpdate only while the game is not paused
 * or ignorePause is set. Reflect sends keys beginning with "target" to the targets and
 * targetDelays dictionaries and all other keys to fields of the same name, parsing each value by
 * field type, then calls SetupCompleted.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.XPath;

public class CCReflection : MonoBehaviour
{
	[HideInInspector]
    public CCGameManager gameManager
	{
		get { return CCGameManager.GetInstance(); }
	}

	[HideInInspector]
	public bool ignorePause;

	[HideInInspector]
	public CCStatsManager statsManager;

	/// <summary>
	/// Start itself is not pause-gated, so CCStart runs even while the game is paused.
	/// </summary>
	public void Start()
	{
		statsManager = gameManager.GetStatsManager();
		CCStart();
	}

    /// <summary>
    /// Keys and values are read with ToString, so non-string entries are accepted. SetupCompleted
    /// runs at the end whether or not properties is null.
    /// </summary>
    public void Reflect(Hashtable properties)
    {
        if (properties != null)
        {
            foreach (DictionaryEntry property in properties)
            {
                string key = property.Key.ToString();
                string value = property.Value.ToString();

                // Any key starting with target, including one like targetSpeed, is treated as a
                // target, never as a field.
                if (key.StartsWith("target"))
                {
                    InjectTarget(key, value);
                }
                else
                {
                    InjectField(key, value);
                }
            }
        }
		SetupCompleted();
    }

    /// <summary>
    /// Strips the prefix and an optional Delay suffix; an empty remainder becomes Default. For
    /// example, targetDoorDelay = 500 stores targetDelays[Door] = 500, and target = Lever stores
    /// targets[Default] = Lever. Since target and targetDefault both map to Default, Dictionary.Add
    /// throws on the second one. Classes without these dictionaries skip such keys silently.
    /// </summary>
    private void InjectTarget(string key, string value)
    {
        key = key.Remove(0, "target".Length);
        if (key.EndsWith("Delay"))
        {
            key = key.Remove(key.IndexOf("Delay"), "Delay".Length);
            FieldInfo targetDelaysField = GetFieldInfo("targetDelays");
            if (targetDelaysField != null)
            {
                if (key == string.Empty)
                {
                    key = "Default";
                }
                var targetDelays = (Dictionary<string, int>)targetDelaysField.GetValue(this);
                // int.Parse throws on a non-integer value.
                targetDelays.Add(key, int.Parse(value));
            }
        }
        else
        {
            FieldInfo targetsField = GetFieldInfo("targets");
            if (targetsField != null)
            {
                if (key == string.Empty)
                {
                    key = "Default";
                }
                var targets = (Dictionary<string, string>)targetsField.GetValue(this);
                targets.Add(key, value);
            }
        }
    }

    private void InjectField(string key, string value)
    {
        FieldInfo field = GetFieldInfo(key);
        if (field != null)
        {
            CCMapProperty[] mapProperties = (CCMapProperty[])field.GetCustomAttributes(typeof(CCMapProperty), true);
            // Exactly one CCMapProperty attribute is required; otherwise only a warning is logged.
            if (mapProperties.Length == 1)
            {
                switch (field.FieldType.ToString())
                {
                    // Anything other than the exact lowercase text true, such as True or 1,
                    // becomes false.
                    case "System.Boolean":
                        field.SetValue(this, value == "true");
                        break;
                    case "System.Single":
                        // Parsed with the invariant culture, so a decimal point such as 0.5 works
                        // regardless of the system locale.
                        field.SetValue(this, float.Parse(value, CultureInfo.InvariantCulture));
                        break;
                    case "System.Int32":
                        field.SetValue(this, int.Parse(value));
                        break;
                    case "UnityEngine.Vector2":
                        // Expects x,y: for example, 1.5,2 gives (1.5, 2). A value with fewer than
                        // two parts throws IndexOutOfRangeException.
                        string[] values = value.Split(',');
                        float x = float.Parse(values[0], CultureInfo.InvariantCulture);
                        float y = float.Parse(values[1], CultureInfo.InvariantCulture);
                        field.SetValue(this, new Vector2(x, y));
                        break;
                    case "System.String":
                        field.SetValue(this, value);
                        break;
                    case "CCShootingTrap+Orientation":
                        CCShootingTrap.Orientation orientation;
                        // Names not defined in the enum fall back to TOP instead of throwing.
                        if(Enum.IsDefined(typeof(CCShootingTrap.Orientation), value))
                        {
                            orientation = (CCShootingTrap.Orientation) Enum.Parse(typeof(CCShootingTrap.Orientation), value);
                        } else {
                            orientation = CCShootingTrap.Orientation.TOP;
                        }
                        field.SetValue(this, orientation);
                        break;
                    default:
                        Debug.Log("WARNING! Unknown Type:" + this.GetType().Name + ":" + field.Name + " " + field.FieldType + " :" + value);
                        break;
                }
            }
            else
            {
                string errorMessage = string.Format("!WARNING field \"{0}\" in class \"{1}\" is not marked as CCMapProperty", key, this.GetType().Name);
                Debug.Log(errorMessage);
            }
        }
        else if (!IgnoreMapPropertyWarnings(key))
        {
            string errorMessage = string.Format("!WARNING cannot find field \"{0}\" in class \"{1}\"", key, this.GetType().Name);
            Debug.Log(errorMessage);
        }
    }

    /// <summary>
    /// Looks up a public field by the exact name, then by the all-lowercase key, so Resize finds
    /// resize. Mixed-case names such as moveTarget match only when spelled exactly.
    /// </summary>
    private FieldInfo GetFieldInfo(string key)
    {
        FieldInfo field = this.GetType().GetField(key);
        if (field == null)
        {
            field = this.GetType().GetField(key.ToLower());
        }
        return field;
    }

   	public virtual bool IgnoreMapPropertyWarnings(string field)
	{
		return false;
	}

    /// <summary>
    /// The CC hook is skipped while the game manager reports paused, unless ignorePause is set.
    /// </summary>
    public void FixedUpdate()
    {
        if (!gameManager.paused || ignorePause)
        {
            CCFixedUpdate();
        }
    }

	public void Update()
	{
		if(!gameManager.paused || ignorePause)
		{
			CCUpdate();
		}
	}

	public virtual void CCStart() { }

	public virtual void CCUpdate() { }

	public virtual void CCFixedUpdate() { }

	public virtual void OnPause() { }

	public virtual void OnResume() { }

	public virtual void SetupCompleted() { }
}
