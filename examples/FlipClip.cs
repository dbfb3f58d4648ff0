#:project ../src/App.csproj
// Does Timeline's part for SpineSkeletonFlipClip: makes a playable per clip instance and reads its values back.
using System;
using UnityEngine.Playables;

var graph = new PlayableGraph();
var clip = new SpineSkeletonFlipClip();
clip.template.flipX = true;
var first = ((ScriptPlayable<SpineSkeletonFlipBehaviour>)clip.CreatePlayable(graph, null)).GetBehaviour();
var second = ((ScriptPlayable<SpineSkeletonFlipBehaviour>)clip.CreatePlayable(graph, null)).GetBehaviour();
first.flipY = true;
Console.WriteLine("first: flipX=" + first.flipX + " flipY=" + first.flipY + "; second: flipX=" + second.flipX + " flipY=" + second.flipY + "; clipCaps=" + clip.clipCaps);
