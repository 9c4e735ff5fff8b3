/*
 * An empty singleton MonoBehaviour; everything it does comes from its base class.
 */
using UnityEngine;

public class AdMediumRectangle : SingletonMonoBehaviour<AdMediumRectangle> 
{
}
