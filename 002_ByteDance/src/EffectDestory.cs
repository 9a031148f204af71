using UnityEngine;

public class EffectDestory : MonoBehaviour
{
	public float time;
	void Start () {
		time = ParticleSystemLength();
		// A looping effect (-1) is not timed out; it stays until its owner removes it.
		if (time >= 0) {
			Invoke("DestroySelf",time);
		}
	}
	private void DestroySelf(){
		Destroy(this.gameObject);
	}
	/// <summary>
	/// 获取粒子系统和子类粒子系统circle的整体时间
	/// </summary>
	private float ParticleSystemLength()
	{
		//获取所有粒子系统
		ParticleSystem[] particleSystems = transform.GetComponentsInChildren<ParticleSystem>();
		// Systems with emission disabled are skipped, so with none the result stays 0.
		float maxTime = 0;
		//便利所有粒子系统
		foreach (ParticleSystem ps in particleSystems)
		{
			//如果粒子系统激活并且有发射效果
			if (ps.emission.enabled)
			{
				//如果粒子系统循环播放
				if (ps.main.loop)
				{
					//直接返回-1
					return -1;
				}
				// e.g. delay 0.5, duration 2 and lifetime 1 give 0.5 + max(2, 1) = 2.5.
				float tempTime = 0;
				//如果发生间隔为0
				if (ps.emissionRate <= 0)
				{
					//得到delay+发射时间为所持续时间
					tempTime = ps.startDelay + ps.startLifetime;
				}
				else
				{
					//得到delay+滞后尾巴时间为所持续时间
					tempTime = ps.startDelay + Mathf.Max(ps.duration, ps.startLifetime);
				}
				//取持续时间长的赋值给maxTime
				if (tempTime > maxTime) maxTime = tempTime;
			}
		}
		//返回最终的maxTime
		return maxTime;
	}
}
