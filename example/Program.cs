/*
 * Builds a character whose child model carries an Animator, gives it MotionDatas, and plays a
 * looping walk on layer 0 and a one-shot wave on an added upper layer. It then steps eight frames
 * of 0.2 s, printing each layer's current time after every frame.
 */
using System;
using System.Collections.Generic;
using DrateRio;
using UnityEngine;

// The host's part: builds a character, adds MotionDatas, runs frames on the stand-in engine.
GameObject character = new GameObject("Character");
GameObject model = new GameObject("Model");
model.transform.SetParent(character.transform);
model.AddComponent<Animator>();
MotionDatas datas = character.AddComponent<MotionDatas>();

MotionCore.Init(datas);

AnimationClip walk = new AnimationClip { name = "Walk", length = 1f };
MotionCore.InitParam(datas, new MotionParam { Layer = 0, AnimationClip = walk });
MotionCore.Play(datas, 0);

// An upper layer that leaves the legs to layer 0.
int upper = datas.AddNewLayer();
AnimationClip wave = new AnimationClip { name = "Wave", length = 0.5f };
Skeleton skeleton = new Skeleton(new List<SkeletonPart> { SkeletonPart.LeftLeg, SkeletonPart.RightLeg });
MotionCore.InitParam(datas, new MotionParam { Layer = upper, AnimationClip = wave, Loop = false, Skeleton = skeleton });
MotionCore.Play(datas, upper);

// Each Step adds 0.2 to Time.time, so the eight frames advance it by 1.6 s in total.
for (int frame = 1; frame <= 8; frame++)
{
    FrameDriver.Step(0.2f);
    Console.WriteLine($"frame {frame}: layer 0 at {MotionCore.GetCurrentTime(datas, 0):0.0} s, layer {upper} at {MotionCore.GetCurrentTime(datas, upper):0.0} s");
}

// Destroying the GameObject also destroys the child model and every component, and each
// MonoBehaviour among them gets OnDestroy.
UnityEngine.Object.Destroy(character);
