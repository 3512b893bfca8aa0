/*
 * Sets up spring-bone physics for a character held by a MotionDatas. Init swaps each active native
 * DynamicBone and collider component under it for the project's own agent components, then enables
 * the hair and beard chains. The hair, beard and breast helpers find bones by name under the
 * model's transform and either reuse an existing agent or add a new tuned one. StartHair and
 * StartBeard also attach a set of capsule colliders built on the spine, head and arms.
 * MotionDatas.DynamicBones is the shared registry: packing and AddDynamicBone append to it, and
 * GetDynamicBone searches it by Root. IsDynamicBoneInit makes Init's conversion run once.
 */
namespace DrateRio
{
	using DrateRio.EInterface;
	using DrateRio.DynamicBone;
	using DrateRio.Helper;
	using DrateRio.DynamicBone.Native;
	using UnityEngine;

	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Has no fields; all state lives on the MotionDatas passed in and on the components added to
	/// scene objects.
	/// </summary>
	public static class DynamicBoneCore
	{
		/// <summary>
		/// DynamicBoneの初期化
		/// </summary>
		public static bool Init(MotionDatas datas)
		{

			// A null holder yields false and nothing changes.
			if(datas == null)
			{
				return false;
			}

			// Repeat calls return at once, so conversion and the hair/beard start happen at most
			// once per holder while the flag stays set.
			if(datas.IsDynamicBoneInit == true)
			{
				return true;
			}


			// GetComponentsInChildren searches the holder's own object and its descendants,
			// skipping inactive ones by default. Both arrays are taken before any component is
			// replaced, so the loops below work on a fixed snapshot.
			var dynamicBones = datas.GetComponentsInChildren<DrateRio.DynamicBone.Native.DynamicBone>();
			var dynamicBoneCollider = datas.GetComponentsInChildren<DrateRio.DynamicBone.Native.DynamicBoneColliderBase>();

			if(dynamicBones != null)
			{
				for(int i = 0; i < dynamicBones.Length; ++i)
				{
					// Each converted agent is registered in DynamicBones, which GetDynamicBone
					// later searches by Root.
					datas.DynamicBones.Add(DynamicBonePacking(datas, dynamicBones[i]));
				}
			}


			if(dynamicBoneCollider != null)
			{
				for(int i = 0; i < dynamicBoneCollider.Length; ++i)
				{
					// The return value is dropped; converted colliders are found later through
					// GetComponent on their own object, not through a list.
					DynamicBoneColliderPacking(datas, dynamicBoneCollider[i]);
				}
			}

			// Runs after conversion, so agents converted from native components are already
			// visible to GetDynamicBone when the hair and beard chains are looked up.
			StartHair(datas);
			StartBeard(datas);

			datas.IsDynamicBoneInit = true;

			return datas.IsDynamicBoneInit;
		}

		/// <summary>
		/// Adds the project's DynamicBone agent to the same object, hands the native component to
		/// the agent's DynamicBonePacking, then removes the native component.
		/// </summary>
		private static DynamicBoneAgent DynamicBonePacking(MotionDatas datas, DrateRio.DynamicBone.Native.DynamicBone dynamicBone)
		{
			DynamicBoneAgent newDynamic = dynamicBone.gameObject.AddComponent<DrateRio.DynamicBone.DynamicBone>();
			newDynamic.DynamicBonePacking(dynamicBone);

			// Unity's Destroy is deferred until after the current frame's update, so the native
			// component is still readable during packing and is still in the caller's array.
			Component.Destroy(dynamicBone);
			return newDynamic;
		}

		/// <summary>
		/// DynamicBoneColliderの詰め替え処理
		/// </summary>
		private static DynamicBoneColliderBaseAgent DynamicBoneColliderPacking(MotionDatas datas, DrateRio.DynamicBone.Native.DynamicBoneColliderBase dynamicBoneColliderBase)
		{
			// Exact type comparison: a subclass of either native collider matches no branch, and
			// the method returns null.
			var type = dynamicBoneColliderBase.GetType();

			// CapsuleCollider
			if(type == typeof(DrateRio.DynamicBone.Native.DynamicBoneCollider))
			{
				// A native capsule collider becomes the project's DynamicBoneCollider. It is
				// passed to DynamicBonePacking before being destroyed.
				DynamicBoneColliderBaseAgent newDynamicBoneColliderBase = dynamicBoneColliderBase.gameObject.AddComponent<DrateRio.DynamicBone.DynamicBoneCollider>();
				newDynamicBoneColliderBase.DynamicBonePacking(dynamicBoneColliderBase);

				Component.Destroy(dynamicBoneColliderBase);

				return newDynamicBoneColliderBase;
			}
			// PanelCollider
			else if(type == typeof(DrateRio.DynamicBone.Native.DynamicBonePlaneCollider))
			{
				// A native plane collider becomes DynamicBoneColliderPanel in the same way.
				DynamicBoneColliderBaseAgent newDynamicBoneColliderBase = dynamicBoneColliderBase.gameObject.AddComponent<DrateRio.DynamicBone.DynamicBoneColliderPanel>();
				newDynamicBoneColliderBase.DynamicBonePacking(dynamicBoneColliderBase);

				Component.Destroy(dynamicBoneColliderBase);

				return newDynamicBoneColliderBase;
			}
			// 既にこのスクリプトにセット済み
			else if(type == typeof(DrateRio.DynamicBone.DynamicBoneCollider)
				 || type == typeof(DrateRio.DynamicBone.DynamicBoneColliderPanel))
			{
				// The parameter's declared type means these project colliders derive from the
				// native base. They are returned as they are, with no new component.
				return dynamicBoneColliderBase as DynamicBoneColliderBaseAgent;
			}

			// Any other collider type is left in place and yields null.
			return null;
		}

		/// <summary>
		/// DynamicBoneを探して返す
		/// </summary>
		private static DynamicBoneAgent GetDynamicBone(Transform transform)
		{
			// Only guards against null and forwards to the GameObject overload; the other
			// Transform overloads below work the same way.
			if(transform == null)
			{
				return null;
			}

			return GetDynamicBone(transform.gameObject);
		}

		/// <summary>
		/// DynamicBoneを探して返す
		/// </summary>
		private static DynamicBoneAgent GetDynamicBone(GameObject gameobject)
		{
			if(gameobject == null)
			{
				return null;
			}

			// The first choice is an agent component on the object itself.
			var dynamicBone = gameobject.GetComponent<DynamicBoneAgent>();
			if(dynamicBone != null)
			{
				return dynamicBone;
			}

			// Otherwise the nearest MotionDatas on this object or an ancestor is searched for an
			// agent whose Root is this transform. This finds an agent that sits on a different
			// object from the chain it drives.
			var datas = gameobject.GetComponentInParent<MotionDatas>();
			if(datas != null)
			{
				// List.Find gives null when no agent matches, and that null is returned.
				dynamicBone = datas.DynamicBones.Find(agent => agent.Root == gameobject.transform);
				return dynamicBone;
			}


			return null;
		}


		/// <summary>
		/// DynamicBoneColliderを探して返す
		/// </summary>
		private static DynamicBoneColliderBaseAgent GetDynamicBoneCollider(Transform transform)
		{
			if(transform == null)
			{
				return null;
			}

			return GetDynamicBoneCollider(transform.gameObject);
		}

		/// <summary>
		/// DynamicBoneColliderを探して返す
		/// </summary>
		private static DynamicBoneColliderBaseAgent GetDynamicBoneCollider(GameObject gameobject)
		{
			if(gameobject == null)
			{
				return null;
			}

			// Colliders are looked up only on the object itself. GetComponent returns the first
			// component assignable to the agent base type.
			return gameobject.GetComponent<DynamicBoneColliderBaseAgent>();
		}

		/// <summary>
		/// DynamicBoneを探して返す。なければ追加する
		/// </summary>
		private static DynamicBoneAgent AddDynamicBone(this Transform transform)
		{
			if(transform == null)
			{
				return null;
			}

			return AddDynamicBone(transform.gameObject);
		}

		/// <summary>
		/// DynamicBoneを探して返す。なければ追加する
		/// </summary>
		private static DynamicBoneAgent AddDynamicBone(this GameObject gameobject)
		{
			if(gameobject == null)
			{
				return null;
			}

			// Reuses an agent found on the object or registered with this transform as Root, so
			// repeated calls never stack agents on one bone.
			DynamicBoneAgent dynamicBone = GetDynamicBone(gameobject);
			if(dynamicBone != null)
			{
				return dynamicBone;
			}

			// A new agent drives the chain starting at its own object and is initialised at once.
			// Hair and beard call Init again after tuning it.
			dynamicBone = gameobject.AddComponent<DrateRio.DynamicBone.DynamicBone>();
			dynamicBone.Root = gameobject.transform;
			dynamicBone.Init();

			// Registration makes the agent findable by Root. With no MotionDatas above, the agent
			// still exists but is in no list.
			MotionDatas datas = gameobject.GetComponentInParent<MotionDatas>();
			if(datas != null)
			{
				datas.DynamicBones.Add(dynamicBone);
			}

			return dynamicBone;
		}

		/// <summary>
		/// DynamicBoneColliderCapsuleを探して返す。なければ追加する
		/// </summary>
		private static DynamicBoneColliderAgent AddDynamicBoneColliderCapsule(this Transform transform)
		{
			if(transform == null)
			{
				return null;
			}

			return AddDynamicBoneColliderCapsule(transform.gameObject);
		}

		/// <summary>
		/// DynamicBoneColliderCapsuleを探して返す。なければ追加する
		/// </summary>
		private static DynamicBoneColliderAgent AddDynamicBoneColliderCapsule(this GameObject gameobject)
		{
			if(gameobject == null)
			{
				return null;
			}

			// An existing collider of exactly the capsule type is reused. Any other agent collider
			// on the object, such as a panel, has its Destroy called and a capsule is added in its
			// place.
			DynamicBoneColliderBaseAgent collider = GetDynamicBoneCollider(gameobject);
			if(collider != null)
			{
                Type type = collider.GetType();

				if(type == typeof(DrateRio.DynamicBone.DynamicBoneCollider))
				{
					return collider as DynamicBoneColliderAgent;
				}
				else
				{
					collider.Destroy();
					collider = null;
				}
			}

			if(collider == null)
			{
				collider = gameobject.AddComponent<DrateRio.DynamicBone.DynamicBoneCollider>();
			}

			// The as cast gives null if the component isn't a DynamicBoneColliderAgent.
			return collider as DynamicBoneColliderAgent;
		}

		/// <summary>
		/// DynamicBoneColliderPanelを探して返す。なければ追加する
		/// </summary>
		private static DynamicBoneColliderPanelAgent AddDynamicBoneColliderPanel(this Transform transform)
		{
			if(transform == null)
			{
				return null;
			}

			return AddDynamicBoneColliderPanel(transform.gameObject);
		}


		/// <summary>
		/// DynamicBoneColliderPanelを探して返す。なければ追加する
		/// </summary>
		private static DynamicBoneColliderPanelAgent AddDynamicBoneColliderPanel(this GameObject gameobject)
		{
			if(gameobject == null)
			{
				return null;
			}

			// Mirrors the capsule version: an exact DynamicBoneColliderPanel is kept, and any
			// other collider agent is destroyed and replaced by a panel.
			DynamicBoneColliderBaseAgent collider = GetDynamicBoneCollider(gameobject);
			if(collider != null)
			{
				Type type = collider.GetType();

				if(type == typeof(DrateRio.DynamicBone.DynamicBoneColliderPanel))
				{
					return collider as DynamicBoneColliderPanelAgent;
				}
				else
				{
					collider.Destroy();
					collider = null;
				}
			}

			if(collider == null)
			{
				collider = gameobject.AddComponent<DrateRio.DynamicBone.DynamicBoneColliderPanel>();
			}

			return collider as DynamicBoneColliderPanelAgent;
		}

		/// <summary>
		/// 髪の毛のDynamicBoneを生成 or 取得
		/// </summary>
		private static DynamicBoneAgent[] GetHairDynamicBone(MotionDatas datas)
		{
			// Hair chains are expected under the bone named "Bip001 Head"; without it the result
			// is an empty array. datas must not be null; StartHair and StopHair check it before
			// calling.
			Transform headObject = TransformHelper.FindChildByName(datas.transform, "Bip001 Head");
			if(headObject == null)
			{
				return new DynamicBoneAgent[0];
			}

			Transform hairObject = null;
			// Only direct children of the head are scanned. The first whose name contains "Hair"
			// (case-sensitive ordinal match) is taken.
			for(int index = 0; index < headObject.childCount; ++index)
			{
				if(headObject.GetChild(index).name.Contains("Hair"))
				{
					hairObject = headObject.GetChild(index);
					break;
				}
			}

			List<DynamicBoneAgent> agents = new List<DynamicBoneAgent>();

			if(hairObject != null)
			{
				// Only the first transform returned for "root" is used. Each of its direct
				// children starts its own chain, so a root with three children gives three agents.
				Transform[] rootTransforms = TransformHelper.FindChildListBySubName(hairObject, "root");
				Transform rootTransform = null;
				if(rootTransforms.Length != 0)
				{
					rootTransform = rootTransforms[0];
				}
				if(rootTransform != null)
				{
					for(int index = 0; index < rootTransform.childCount; ++index)
					{
						DynamicBoneAgent agent = GetDynamicBone(rootTransform.GetChild(index));
						// Tuning applies only to newly created agents. An agent that already
						// exists on or for the child, such as one converted from a native
						// component, keeps its own values.
						if(agent == null)
						{
							agent = rootTransform.GetChild(index).AddDynamicBone();

							agent.Damping = 0.2f;
							agent.Elasticity = 0.03f;
							agent.Stiffness = 0.5f;
							agent.Inert = 0.8f;
							agent.Radius = 0.03f;

							agent.Gravity = new Vector3(0f, -0.0002f, 0f);
							// Stiffness goes from 0.7 at curve time 0 to 1.0 at time 1;
							// InertDistrib below goes from 0.5 to 1.0.
							agent.StiffnessDistrib = new AnimationCurve(new Keyframe[]
	                        {
	                            new Keyframe(0.0f, 0.7f),
	                            new Keyframe(1.0f, 1.0f)
	                        });

							agent.InertDistrib = new AnimationCurve(new Keyframe[]
	                        {
	                            new Keyframe(0.0f, 0.5f),
	                            new Keyframe(1.0f, 1.0f)
	                        });


							// Init runs again because AddDynamicBone already initialised the agent
							// before these values were set.
							agent.Init();
						}

						// Existing and new agents alike are returned, in child order.
						agents.Add(agent);
					}
				}
			}

			return agents.ToArray();
		}

		/// <summary>
		/// ヒゲのDynamicBoneを生成 or 取得
		/// </summary>
		public static DynamicBoneAgent[] GetBeardDynamicBone(MotionDatas datas)
		{
			// Same search as the hair chains, but for a head child whose name contains lowercase
			// "beard". datas must not be null.
			Transform headObject = TransformHelper.FindChildByName(datas.transform, "Bip001 Head");
			if(headObject == null)
			{
				return new DynamicBoneAgent[0];
			}

			Transform beardObject = null;
			for(int index = 0; index < headObject.childCount; ++index)
			{
				if(headObject.GetChild(index).name.Contains("beard"))
				{
					beardObject = headObject.GetChild(index);
					break;
				}
			}

			List<DynamicBoneAgent> agents = new List<DynamicBoneAgent>();

			if(beardObject != null)
			{
				Transform[] rootTransforms = TransformHelper.FindChildListBySubName(beardObject, "root");
				Transform rootTransform = null;
				if(rootTransforms.Length != 0)
				{
					rootTransform = rootTransforms[0];
				}
				if(rootTransform != null)
				{
					for(int index = 0; index < rootTransform.childCount; ++index)
					{
						DynamicBoneAgent agent = GetDynamicBone(rootTransform.GetChild(index));
						if(agent == null)
						{
							agent = rootTransform.GetChild(index).AddDynamicBone();

							agent.Damping = 0.2f;
							agent.Elasticity = 0.03f;
							agent.Stiffness = 0.5f;
							agent.Inert = 0.8f;
							// Beard tuning matches hair except for the smaller 0.02 radius.
							agent.Radius = 0.02f;

							agent.Gravity = new Vector3(0f, -0.0002f, 0f);
							agent.StiffnessDistrib = new AnimationCurve(new Keyframe[]
	                        {
	                            new Keyframe(0f, 0.7f),
	                            new Keyframe(1f, 1f)
	                        });

							agent.InertDistrib = new AnimationCurve(new Keyframe[]
	                        {
	                            new Keyframe(0f, 0.5f),
	                            new Keyframe(1f, 1f)
	                        });


							agent.Init();
						}

						agents.Add(agent);
					}
				}
			}

			return agents.ToArray();
		}
		
		/// <summary>
		/// 髪の毛のDynamicBoneを有効にする
		/// </summary>
		public static bool StartHair(MotionDatas datas)
		{
			if(datas == null)
			{
				return false;
			}

			// For each hair agent, the simulation is started and the body colliders are attached.
			// AddDynamicBodyCollider runs once per agent, but it reuses the capsules already on
			// the bones and resets the same values, so every agent gets the same collider
			// components.
			GetHairDynamicBone(datas).Foreach((agent) =>
			{
				agent.StartDynamicBone();
				agent.AddDynamicBoneColliderRange(AddDynamicBodyCollider(datas));
			});

			return true;
		}

		/// <summary>
		/// ヒゲのDynamicBoneを有効にする
		/// </summary>
		public static bool StartBeard(MotionDatas datas)
		{
			if(datas == null)
			{
				return false;
			}

			// Same as StartHair, for the beard chains.
			GetBeardDynamicBone(datas).Foreach((agent) =>
			{
				agent.StartDynamicBone();
				agent.AddDynamicBoneColliderRange(AddDynamicBodyCollider(datas));
			});

			return true;
		}

		/// <summary>
		/// 髪の毛のDynamicBoneを無効にする
		/// </summary>
		public static bool StopHair(MotionDatas datas)
		{
			if(datas == null)
			{
				return false;
			}

			// Only StopDynamicBone is called; agents and colliders stay in place. Because the
			// lookup is GetHairDynamicBone, stopping can still create tuned agents on chains that
			// had none.
			GetHairDynamicBone(datas).Foreach((agent) =>
			{
				agent.StopDynamicBone();
			});

			return true;
		}

		/// <summary>
		/// ヒゲのDynamicBoneを無効にする
		/// </summary>
		public static bool StopBeard(MotionDatas datas)
		{
			if(datas == null)
			{
				return false;
			}

			// Same as StopHair, for the beard chains.
			GetBeardDynamicBone(datas).Foreach((agent) =>
			{
				agent.StopDynamicBone();
			});

			return true;
		}
		
		/// <summary>
		/// 胸のDynamicBoneを生成 or 取得
		/// </summary>
		public static DynamicBoneAgent[] GetBreastDynamicBone(MotionDatas datas)
		{
			List<DynamicBoneAgent> agents = new List<DynamicBoneAgent>();

			// Every transform that FindChildListBySubName returns for "BreastController" gets an
			// agent. datas is used without a null check.
			Transform[] breasts = datas.transform.FindChildListBySubName("BreastController");
			if(breasts != null)
			{
				breasts.Foreach
				(
					(breast) =>
				    {
				        // Values are set on every call, for new and existing agents alike, and
				        // after AddDynamicBone has already run Init on a new agent. Radius,
				        // Gravity and the curves are left untouched.
				        DynamicBoneAgent agent = breast.AddDynamicBone();

						agent.Damping = 0.2f;
						agent.Elasticity = 0.1f;
						agent.Stiffness = 0.1f;
						agent.Inert = 0.5f;

				        agents.Add(agent);
				    }
				);
			}


			return agents.ToArray();
		}

		/// <summary>
		/// DynamicBodyColliderを作成して返す
		/// </summary>
		private static DynamicBoneColliderBaseAgent[] AddDynamicBodyCollider(MotionDatas datas)
		{
			List<DynamicBoneColliderBaseAgent> colliders = new List<DynamicBoneColliderBaseAgent>();

			DynamicBoneColliderAgent collider = null;

			// Exactly two "BreastAdjust" matches selects the slimmer capsule set, which includes
			// forearms. Any other count, zero included, selects the wider set without forearms.
			// For example, the mid-spine radius is 0.14 in the first set and 0.16 in the second.
			if(datas.transform.FindChildListBySubName("BreastAdjust").Length == 2)
			{
				// 体 - 腰(中央)
				Transform spine0 = datas.transform.FindChildByName("Bip001 Spine");
				if(spine0 != null)
				{
					// AddDynamicBoneColliderCapsule reuses a capsule already on the bone, so each
					// call overwrites its values instead of adding another.
					collider = spine0.AddDynamicBoneColliderCapsule();
					collider.Direction = DynamicBoneColliderBase.Direction.X;
					collider.Center = new Vector3(-0.15f, 0f, 0f);
					collider.Bound = DynamicBoneColliderBase.Bound.Outside;

					collider.Radius = 0.14f;
					collider.Height = 0.4f;

					colliders.Add(collider);
				}

				// 体 - 腰(上)
				Transform spine1 = datas.transform.FindChildByName("Bip001 Spine1");
				if(spine1 != null)
				{
					collider = spine1.AddDynamicBoneColliderCapsule();
					// Spine1's capsule lies along Z; every other capsule lies along X.
					collider.Direction = DynamicBoneColliderBase.Direction.Z;
					collider.Center = new Vector3(-0.15f, -0.02f, 0f);
					collider.Bound = DynamicBoneColliderBase.Bound.Outside;

					collider.Radius = 0.11f;
					collider.Height = 0.4f;

					colliders.Add(collider);
				}


				// 頭
				Transform head = datas.transform.FindChildByName("Bip001 Head");
				if(head != null)
				{
					collider = head.AddDynamicBoneColliderCapsule();
					collider.Direction = DynamicBoneColliderBase.Direction.X;
					collider.Center = new Vector3(-0.08f, 0.02f, 0f);
					collider.Bound = DynamicBoneColliderBase.Bound.Outside;

					collider.Radius = 0.075f;
					collider.Height = 0.2f;

					colliders.Add(collider);
				}


				// 腕(左上)
				Transform LeftArm0 = datas.transform.FindChildByName("Bip001 L UpperArm");
				if(LeftArm0 != null)
				{
					collider = LeftArm0.AddDynamicBoneColliderCapsule();
					collider.Direction = DynamicBoneColliderBase.Direction.X;
					// Left and right arm centres differ only in the sign of the Z offset, -0.01
					// against 0.01.
					collider.Center = new Vector3(-0.11f, 0.0f, -0.01f);
					collider.Bound = DynamicBoneColliderBase.Bound.Outside;

					collider.Radius = 0.06f;
					collider.Height = 0.40f;

					colliders.Add(collider);
				}

				// 腕(右上)
				Transform RightArm0 = datas.transform.FindChildByName("Bip001 R UpperArm");
				if(RightArm0 != null)
				{
					collider = RightArm0.AddDynamicBoneColliderCapsule();
					collider.Direction = DynamicBoneColliderBase.Direction.X;
					collider.Center = new Vector3(-0.11f, 0.0f, 0.01f);
					collider.Bound = DynamicBoneColliderBase.Bound.Outside;

					collider.Radius = 0.06f;
					collider.Height = 0.40f;

					colliders.Add(collider);
				}

				// 腕(左下)
				Transform LeftArm1 = datas.transform.FindChildByName("Bip001 L Forearm");
				if(LeftArm1 != null)
				{
					collider = LeftArm1.AddDynamicBoneColliderCapsule();
					collider.Direction = DynamicBoneColliderBase.Direction.X;
					collider.Center = new Vector3(-0.15f, 0f, -0.01f);
					collider.Bound = DynamicBoneColliderBase.Bound.Outside;

					collider.Radius = 0.055f;
					collider.Height = 0.40f;

					colliders.Add(collider);
				}
				// 腕(右下)
				Transform RightArm1 = datas.transform.FindChildByName("Bip001 R Forearm");
				if(RightArm1 != null)
				{
					collider = RightArm1.AddDynamicBoneColliderCapsule();
					collider.Direction = DynamicBoneColliderBase.Direction.X;
					collider.Center = new Vector3(-0.15f, 0f, 0.01f);
					collider.Bound = DynamicBoneColliderBase.Bound.Outside;

					collider.Radius = 0.055f;
					collider.Height = 0.40f;

					colliders.Add(collider);
				}
			}
			else
			{
				// 体 - 腰(中央)
				Transform spine0 = datas.transform.FindChildByName("Bip001 Spine");
				if(spine0 != null)
				{
					collider = spine0.AddDynamicBoneColliderCapsule();
					collider.Direction = DynamicBoneColliderBase.Direction.X;
					collider.Center = new Vector3(-0.15f, 0f, 0f);
					collider.Bound = DynamicBoneColliderBase.Bound.Outside;

					collider.Radius = 0.16f;
					collider.Height = 0.45f;

					colliders.Add(collider);
				}

				// 体 - 腰(上)
				Transform spine1 = datas.transform.FindChildByName("Bip001 Spine1");
				if(spine1 != null)
				{
					collider = spine1.AddDynamicBoneColliderCapsule();
					collider.Direction = DynamicBoneColliderBase.Direction.Z;
					collider.Center = new Vector3(-0.15f, -0.02f, 0f);
					collider.Bound = DynamicBoneColliderBase.Bound.Outside;

					collider.Radius = 0.13f;
					collider.Height = 0.4f;

					colliders.Add(collider);
				}

				// 頭
				Transform head = datas.transform.FindChildByName("Bip001 Head");
				if(head != null)
				{
					collider = head.AddDynamicBoneColliderCapsule();
					collider.Direction = DynamicBoneColliderBase.Direction.X;
					collider.Center = new Vector3(-0.08f, 0.02f, 0f);
					collider.Bound = DynamicBoneColliderBase.Bound.Outside;

					collider.Radius = 0.09f;
					collider.Height = 0.25f;

					colliders.Add(collider);
				}


				// 腕(左上)
				Transform LeftArm0 = datas.transform.FindChildByName("Bip001 L UpperArm");
				if(LeftArm0 != null)
				{
					collider = LeftArm0.AddDynamicBoneColliderCapsule();
					collider.Direction = DynamicBoneColliderBase.Direction.X;
					collider.Center = new Vector3(-0.15f, 0.0f, -0.01f);
					collider.Bound = DynamicBoneColliderBase.Bound.Outside;

					collider.Radius = 0.06f;
					collider.Height = 0.44f;

					colliders.Add(collider);
				}

				// 腕(右上)
				Transform RightArm0 = datas.transform.FindChildByName("Bip001 R UpperArm");
				if(RightArm0 != null)
				{
					collider = RightArm0.AddDynamicBoneColliderCapsule();
					collider.Direction = DynamicBoneColliderBase.Direction.X;
					collider.Center = new Vector3(-0.15f, 0.0f, 0.01f);
					collider.Bound = DynamicBoneColliderBase.Bound.Outside;

					collider.Radius = 0.06f;
					collider.Height = 0.44f;

					colliders.Add(collider);
				}
			}

			// Only bones that were found contribute, so the array holds up to seven colliders in
			// the first branch, up to five in the second, and may be empty.
			return colliders.ToArray();
		}
	}
}
