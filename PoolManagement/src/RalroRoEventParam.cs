using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Simple serializable class to hold parameters for RalroRoEvents, can be used in handlers by calling GetCurrentParam
/// </summary>
[Serializable]
public class RalroRoEventParam
{
    //Accept types
    [SerializeField]
    public enum ParamTypeEnum
    {
        boolParam,
        intParam,
        stringParam,
        floatParam,
        objectParam,
        transformParam,
        vector3Param,
        unhandledParam,
    }

    /// <summary>
    /// We want to be able to define a parameter type from the inspector and dynamically change the input/value types,
    /// So we keep this public field to set it from the Editor
    /// </summary>
    [SerializeField]
    public ParamTypeEnum ParamType;

    /// <summary>
    /// Below are values that are going to be passed to a bunch of selected handler functions.
    /// The function parameters are bool type, so this parameter should be entered in the editor
    /// </summary>
    [SerializeField]
    bool boolParameter;

    /// <summary>
    /// Below are values that are going to be passed to a bunch of selected handler functions.
    /// The function parameters are int type, so this parameter should be entered in the editor
    /// </summary>
    [SerializeField]
    int intParameter;

    /// <summary>
    /// Below are values that are going to be passed to a bunch of selected handler functions.
    /// The function parameters are string type, so this parameter should be entered in the editor
    /// </summary>
    [SerializeField]
    string stringParameter;

    /// <summary>
    /// Below are values that are going to be passed to a bunch of selected handler functions.
    /// The function parameters are float type, so this parameter should be entered in the editor
    /// </summary>
    [SerializeField]
    float floatParameter;

    /// <summary>
    /// Below are values that are going to be passed to a bunch of selected handler functions.
    /// The function parameters are Transform type, so this parameter should be entered in the editor
    /// </summary>
    [SerializeField]
    Transform transformParameter;

    /// <summary>
    /// Below are values that are going to be passed to a bunch of selected handler functions.
    /// The function parameters are Vector3 type, so this parameter should be entered in the editor
    /// </summary>
    [SerializeField]
    Vector3 vector3Parameter;

    /// <summary>
    /// Initializes a new instance of the <see cref="RalroRoEventParam"/> class.
    /// </summary>
    public RalroRoEventParam()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RalroRoEventParam"/> class.
    /// This method is used when the parameter TYPE is defined before assigning value,
    /// so the appropriate type is set, but the value is kept default
    /// </summary>
    /// <param name="pi">Pi.</param>
    public RalroRoEventParam(ParameterInfo pi)
    {
        // Each branch goes through the property setter, so ParamType is set along with the default
        // value. A parameter type outside these six ends as unhandledParam.
        if (pi.ParameterType == typeof(int))
        {
            IntParameter = default(int);
        }
        else if (pi.ParameterType == typeof(string))
        {
            // Starts as an empty string rather than null, so StringParameter reads non-null until
            // it is assigned.
            StringParameter = string.Empty;
        }
        else if (pi.ParameterType == typeof(float))
        {
            FloatParameter = default(float);
        }
        else if (pi.ParameterType == typeof(bool))
        {
            BoolParameter = default(bool);
        }
        else if (pi.ParameterType == typeof(Transform))
        {
            TransformParameter = default(Transform);
        }
        else if (pi.ParameterType == typeof(Vector3))
        {
            Vector3Parameter = default(Vector3);
        }
        else
        {
            // With unhandledParam, GetCurrentParam logs an error and returns null.
            ParamType = ParamTypeEnum.unhandledParam;
        }
    }


    /// <summary>
    /// Initializes a new instance of the <see cref="RalroRoEventParam"/> class.
    /// This method is used when the parameter TYPE is defined before assigning value,
    /// so the appropriate type is set, and the value is taken from the provided default value
    /// </summary>
    /// <param name="pi">Pi.</param>
    public RalroRoEventParam(ParameterInfo pi, object defValue)
    {
        // The Convert calls turn a null defValue into 0, empty string or false. Values that cannot
        // be converted throw.
        if (pi.ParameterType == typeof(int))
        {
            // Convert.ToInt32 rounds a fractional value to the nearest even integer: 2.5 becomes 2
            // and 3.5 becomes 4.
            IntParameter = Convert.ToInt32(defValue);
        }
        else if (pi.ParameterType == typeof(string))
        {
            StringParameter = Convert.ToString(defValue);
        }
        else if (pi.ParameterType == typeof(float))
        {
            FloatParameter = Convert.ToSingle(defValue);
        }
        else if (pi.ParameterType == typeof(bool))
        {
            BoolParameter = Convert.ToBoolean(defValue);
        }
        else if (pi.ParameterType == typeof(Transform))
        {
            // This is a direct cast: null passes through, and any non-Transform object throws
            // InvalidCastException.
            TransformParameter = (Transform)defValue;
        }
        else if (pi.ParameterType == typeof(Vector3))
        {
            // Unboxing needs a boxed Vector3 exactly; a null defValue throws here.
            Vector3Parameter = (Vector3)defValue;
        }
        else
        {
            ParamType = ParamTypeEnum.unhandledParam;
        }
    }

    /// <summary>
    /// For each parameter we use the same enter behaviour: if we pass a parameter of different type we will overwrite the type info,
    /// so the receiver will be able to deduct the appropriate behaviour
    /// </summary>
    /// <value>The bool parameter.</value>
    public bool BoolParameter
    {
        get
        {
            return boolParameter;
        }
        set
        {
            boolParameter = value;
            // ParamType always follows the last setter used. Values written earlier through other
            // setters stay in their fields but are no longer returned by GetCurrentParam.
            ParamType = ParamTypeEnum.boolParam;
        }
    }

    /// <summary>
    /// For each parameter we use the same enter behaviour: if we pass a parameter of different type we will overwrite the type info,
    /// so the receiver will be able to deduct the appropriate behaviour
    /// </summary>
    /// <value>The int parameter.</value>
    public int IntParameter
    {
        get
        {
            return intParameter;
        }
        set
        {
            intParameter = value;
            ParamType = ParamTypeEnum.intParam;
        }
    }

    /// <summary>
    /// For each parameter we use the same enter behaviour: if we pass a parameter of different type we will overwrite the type info,
    /// so the receiver will be able to deduct the appropriate behaviour
    /// </summary>
    /// <value>The string parameter.</value>
    public string StringParameter
    {
        get
        {
            return stringParameter;
        }
        set
        {
            stringParameter = value;
            ParamType = ParamTypeEnum.stringParam;
        }
    }

    /// <summary>
    /// For each parameter we use the same enter behaviour: if we pass a parameter of different type we will overwrite the type info,
    /// so the receiver will be able to deduct the appropriate behaviour
    /// </summary>
    /// <value>The float parameter.</value>
    public float FloatParameter
    {
        get
        {
            return floatParameter;
        }
        set
        {
            floatParameter = value;
            ParamType = ParamTypeEnum.floatParam;
        }
    }

    /// <summary>
    /// For each parameter we use the same enter behaviour: if we pass a parameter of different type we will overwrite the type info,
    /// so the receiver will be able to deduct the appropriate behaviour
    /// </summary>
    /// <value>The Transform parameter.</value>
    public Transform TransformParameter
    {
        get
        {
            return transformParameter;
        }
        set
        {
            transformParameter = value;
            ParamType = ParamTypeEnum.transformParam;
        }
    }

    /// <summary>
    /// For each parameter we use the same enter behaviour: if we pass a parameter of different type we will overwrite the type info,
    /// so the receiver will be able to deduct the appropriate behaviour
    /// </summary>
    /// <value>The vector3 parameter.</value>
    public Vector3 Vector3Parameter
    {
        get
        {
            return vector3Parameter;
        }
        set
        {
            vector3Parameter = value;
            ParamType = ParamTypeEnum.vector3Param;
        }
    }

    /// <summary>
    /// This is a getter done to skip if/else chains in the callers. Saves us the time to ask
    /// "what type am I trying to read?", "is the argument type the same as the parameter I am reading?" before
    /// method invoke
    /// </summary>
    /// <value>The current value of parameter, as boxed object type</value>
    public object GetCurrentParam
    {
        get
        {
            // Only the field matching ParamType is returned, boxed as object, so callers can pass
            // it straight to a reflected method invoke.
            switch (ParamType)
            {
                case ParamTypeEnum.boolParam:
                    return boolParameter;
                case ParamTypeEnum.intParam:
                    return this.intParameter;
                case ParamTypeEnum.stringParam:
                    return this.stringParameter;
                case ParamTypeEnum.floatParam:
                    return this.floatParameter;
                case ParamTypeEnum.transformParam:
                    return this.transformParameter;
                case ParamTypeEnum.vector3Param:
                    return this.vector3Parameter;
                // Reached for objectParam and unhandledParam.
                default:
                    Debug.LogError("This should not happen");
                    return null;
            }
        }
    }
}
