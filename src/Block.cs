/*
 * Holds one placed block as an immutable set of transform values, a colour, a door kind and
 * running data, all fixed in the constructor. Static helpers convert between the Type enum and its
 * string names. Another helper maps each type to a shorter group name.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;

public class Block {
    private Type _type;
    private Vector3 _pos;
    private Vector3 _rotation;
    private string _color;
    private Vector3 _scale;
    private DoorType _doorType;
    private BlockRunningData _blockRunningData;

    public Type type {
        get {
            return _type;
        }
    }

    public Vector3 pos {
        get {
            return _pos;
        }
    }

    public Vector3 rotation {
        get {
            return _rotation;
        }
    }

    public string color {
        get {
            return _color;
        }
    }

    public Vector3 scale {
        get {
            return _scale;
        }
    }

    public DoorType doorType {
        get {
            return _doorType;
        }
    }

    public BlockRunningData blockRunningData {
        get {
            return _blockRunningData;
        }
    }

    /// <summary>
    /// doorType is optional and defaults to DoorType.None, so callers that build plain blocks can
    /// omit it.
    /// </summary>
    public Block(Type type, Vector3 pos, Vector3 rotation, string color, Vector3 scale, BlockRunningData blockRunningData, DoorType doorType = DoorType.None) {
        _type = type;
        _pos = pos;
        _rotation = rotation;
        _color = color;
        _scale = scale;
        _blockRunningData = blockRunningData;
        _doorType = doorType;
    }
    /// <summary>
    /// None is the fallback result for any name that the conversion helpers below do not recognise.
    /// </summary>
    public enum Type {
        None,
        SimpleBlock,
        SmallSquareBlock,
        SquareBlock,
        Portal,
        Longstick,
        Sidebar,
    }

    /// <summary>
    /// Matching is exact and case-sensitive, so "simpleblock" returns Type.None. For every value
    /// except None, this method and typeToName reverse each other.
    /// </summary>
    public static Type nameToType(string blockName) {
        switch(blockName) {
            case "SimpleBlock": {
                    return Type.SimpleBlock;
                }
            case "SquareBlock": {
                    return Type.SquareBlock;
                }
            case "SmallSquareBlock": {
                    return Type.SmallSquareBlock;
                }
            case "Portal": {
                    return Type.Portal;
                }
            case "Longstick": {
                    return Type.Longstick;
                }
            case "Sidebar": {
                    return Type.Sidebar;
                }
            default: {
                    return Type.None;
                }
        }
    }

    /// <summary>
    /// None, or any value not listed, gives an empty string. Passing that string back to nameToType
    /// gives None again.
    /// </summary>
    public static string typeToName(Type type) {
        switch(type) {
            case Type.SimpleBlock: {
                    return "SimpleBlock";
                }
            case Type.SquareBlock: {
                    return "SquareBlock";
                }
            case Type.SmallSquareBlock: {
                    return "SmallSquareBlock";
                }
            case Type.Portal: {
                    return "Portal";
                }
            case Type.Longstick: {
                    return "Longstick";
                }
            case Type.Sidebar: {
                    return "Sidebar";
                }
            default: {
                    return "";
                }
        }
    }

    /// <summary>
    /// The three square-style types share the group name "blocks", while Portal, Longstick and
    /// Sidebar each have their own. None gives an empty string.
    /// </summary>
    public static string typeToAbName(Type type) {
        switch (type) {
            case Type.SimpleBlock: {
                    return "blocks";
                }
            case Type.SquareBlock: {
                    return "blocks";
                }
            case Type.SmallSquareBlock: {
                    return "blocks";
                }
            case Type.Portal: {
                    return "portal";
                }
            case Type.Longstick: {
                    return "longstick";
                }
            case Type.Sidebar: {
                    return "sidebar";
                }
            default: {
                return "";
                }
        }
    }
}
