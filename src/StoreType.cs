/*
 * Six app stores, with PlayStore as the zero default value.
 */
using UnityEngine;

public enum StoreType
{
    PlayStore,
    TStore,
    Olleh,
    SamsungApps,
    LGUPlus,
    AppStore,
}
