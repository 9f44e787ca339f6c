using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps a queue of coroutines for each KIND. The entry at index 0 is the one that runs, and the
/// entries after it wait their turn.
/// </summary>
public class CoroutineMgr : SingletonMonoBehaviour<CoroutineMgr>
{
	public enum KIND
	{
		
		co_UIDraggablePanel2_Smooth,
		
		/// <summary>
		/// This shares its value with co_UIDraggablePanel2_Smooth, so both names use the same
		/// queue.
		/// </summary>
		co_UIDraggablePanel2_Smooth2 = co_UIDraggablePanel2_Smooth,
		co_UIDraggablePanel2_Alpha,
		
		SIZE
	}

	public enum RUN_KIND
	{
		REMOVE,
		WAIT,

		SIZE
	}

	/// <summary>
	/// This is static and only ever goes up, so each registration gets its own Index.
	/// resultCoroutine finds the finished entry by this Index.
	/// </summary>
	private static int m_Index = 0;
	private Dictionary<CoroutineMgr.KIND, List<CoroutineInfo>> m_Dic = new Dictionary<KIND, List<CoroutineInfo>>();

	#region - Functions -
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	/// <summary>
	/// 코루틴 등록하기
	/// </summary>
	/// <param name="kind">코루틴 등록명</param>
	/// <param name="coroutine">코루틴</param>
	/// <param name="runKind">코루틴 등록명에 등록 된 코루틴이 존재 하면, [REMOVE : 기존의 코루틴을 지우고 새롭게 등록] [WAIT : 기존의 코루틴이 끝나면 새롭게 등록]</param>
	/// <returns></returns>
	public CoroutineInfo RunCoroutine(KIND kind, IEnumerator coroutine, RUN_KIND runKind = RUN_KIND.REMOVE)
	{
		// Dictionary에 넣기
		if (m_Dic.ContainsKey(kind) == true)
		{
			CoroutineInfo coroutineInfo = new CoroutineInfo();
			coroutineInfo.coroutine = coroutine;
			coroutineInfo.Index = m_Index++;
			coroutineInfo.runKind = runKind;
			coroutineInfo.keyKind = kind;

			m_Dic[kind].Add(coroutineInfo);
		}
		else
		{
			List<CoroutineInfo> list = new List<CoroutineInfo>();

			CoroutineInfo coroutineInfo = new CoroutineInfo();
			coroutineInfo.coroutine = coroutine;
			coroutineInfo.Index = m_Index++;
			coroutineInfo.runKind = runKind;
			coroutineInfo.keyKind = kind;

			list.Add(coroutineInfo);
			m_Dic.Add(kind, list);
		}

		switch (runKind)
		{
			case RUN_KIND.REMOVE:
				// The new entry was just added at the end. Every entry before it is stopped and
				// removed, so the new one is the head that is started.
				while (m_Dic[kind].Count > 1)
				{
					StopCoroutine(m_Dic[kind][0].coroutine);
					m_Dic[kind].Remove(m_Dic[kind][0]);
				}

				StartCoroutine(m_Dic[kind][0].coroutine);
				return m_Dic[kind][0];

			case RUN_KIND.WAIT:
				// A WAIT entry starts right away only if it is alone. Otherwise it stays queued,
				// and the caller gets the running head, not its own entry.
				if (m_Dic[kind].Count <= 1)
				{
					StartCoroutine(m_Dic[kind][0].coroutine);
					return m_Dic[kind][0];
				}
				else
				{
					return m_Dic[kind][0];
				}
		}

		// Only reached for a runKind outside REMOVE and WAIT.
		return default(CoroutineInfo);
	}

	/// <summary>
	/// 코루틴 종료알림
	/// </summary>
	/// <param name="coroutineInfo"></param>
	public CoroutineInfo resultCoroutine(CoroutineInfo coroutineInfo)
	{
		KIND kind = coroutineInfo.keyKind;
		if (m_Dic.ContainsKey(kind) == true)
		{
			for (int i = 0; i < m_Dic[kind].Count; i++)
			{
				if(coroutineInfo.Index == m_Dic[kind][i].Index)
				{
					m_Dic[kind].RemoveAt(i);
					break;
				}
			}

			if (m_Dic[kind].Count > 0)
			{
				if (m_Dic[kind][0].runKind == RUN_KIND.WAIT)
				{
					StartCoroutine(m_Dic[kind][0].coroutine);
					return m_Dic[kind][0];
				}
			}
		}

		return default(CoroutineInfo);
	}

	/// <summary>
	/// 특정 코루틴 전부 지우기
	/// </summary>
	/// <param name="key"></param>
	/// <returns></returns>
	public bool removeCoroutine(KIND key)
	{
		if (m_Dic.ContainsKey(key) == true)
		{
			Debug.Log(string.Format("지울 코루틴의 갯수 : {0}", m_Dic[key].Count));
			for (int i = 0; i < m_Dic[key].Count; i++)
			{
				StopCoroutine(m_Dic[key][i].coroutine);
			}

			// Every entry is stopped before the key is dropped, so no queued coroutine keeps
			// running untracked.
			m_Dic[key].Clear();
			m_Dic.Remove(key);
			Debug.Log(string.Format("지운 코루틴 등록키 : {0}", key));
			return true;
		}

		return false;
	}

	/// <summary>
	/// 특정 코루틴이 아직 Dictionary에 남았는지 확인
	/// </summary>
	/// <param name="key"></param>
	/// <returns></returns>
	public int GetRemainCountOrRemove(KIND key, bool isRemove = false, int limitCount = 0)
	{
		if (m_Dic.ContainsKey(key) == true)
		{
			int count = m_Dic[key].Count;
			if (isRemove && count > limitCount)
			{
				removeCoroutine(key);
			}
			
			return count;
		}
		else
		{
			return 0;
		}
	}
	#endregion
}
