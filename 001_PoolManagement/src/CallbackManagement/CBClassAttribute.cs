using UnityEngine;

namespace CallbackManagement
{
}
