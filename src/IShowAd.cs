/*
 * Contract for an ad that can be preloaded and raises close and fail events, each clearable.
 */
using System;

public interface IShowAd
{
	event Action OnCloseCallBack;
	event Action OnFailCallBack;
	void Preload();
	void ClearCloseCallBack();
	void ClearFailCallBack();
}
