using UnityEngine;
using Global;
using Common;
using Engine;
using Engine.Utility;
