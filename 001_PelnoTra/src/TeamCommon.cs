using UnityEngine;
using Common;
