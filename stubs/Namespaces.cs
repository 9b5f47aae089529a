// Stand-in for namespaces the scripts only import (DOTween, HoloToolkit, SimpleJSON, GameCircle, Unity social platforms and a few sample libraries); nothing in them is used.
namespace DG.Tweening { internal static class NamespaceMarker { } }
namespace HoloToolkit.Unity { internal static class NamespaceMarker { } }
namespace SimpleJSON { internal static class NamespaceMarker { } }
namespace GameCircleSDK { internal static class NamespaceMarker { } }
namespace UnityEngine.SocialPlatforms { internal static class NamespaceMarker { } }
namespace HeistDataModules { internal static class NamespaceMarker { } }
namespace Sample { internal static class NamespaceMarker { } }
namespace Assets.SampleClassLibrary.SeededDeck { internal static class NamespaceMarker { } }
