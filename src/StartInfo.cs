/*
 * Runs the stage-start banner: the stage number, target text, best score, episode panel and
 * blocker goals slide in, hold, then slide off, and the play scene's handler is told the intro has
 * finished. Awake records each element's resting position once. Init puts those positions back,
 * hides the elements and, on its first call, caches the components under every blocker slot. Set
 * fills in the texts and starts ShowAnimation, whose sequence is kept so OnDisable can kill it if
 * the object is switched off mid-run.
 */
using UnityEngine;
using System.Linq;

using PriveLio.Extensions;
using PriveLio.Diagnostics;
using Holoville.HOTween;


public class StartInfo : MonoBehaviour
{
	public tk2dTextMesh		stageText;
	public tk2dTextMesh		targetText;
	public tk2dTextMesh		stageBestScoreText;

	public GameObject[]		objBlockers;
	public GameObject		blockerTarget;
	
	public tk2dTextMesh		touchLimit;
	
	
	public GameObject		episode;
	public tk2dTextMesh		episodeName;
	public tk2dSprite		episodeIcon;

	
	
	/// <summary>
	/// Resting positions taken in Awake; Init moves each element back here, since the sequence
	/// leaves them at x = -13.
	/// </summary>
	private Vector3			stageTextStartPos;
	private Vector3			targetTextStartPos;
	private Vector3			stageBestScoreTextStartPos;
	private Vector3			episodeStartPos;
	private Vector3			blockerTargetStartPos;
	private Sequence		animationStageStartseq;
	private tk2dSprite[]	icons;
	private tk2dSprite[]	states;
	private tk2dTextMesh[]	texts;
	
	
	
	private void Awake() {
		stageTextStartPos	= this.stageText.transform.localPosition;
		targetTextStartPos	= this.targetText.transform.localPosition;
		stageBestScoreTextStartPos = this.stageBestScoreText.transform.localPosition;
		episodeStartPos		= this.episode.transform.localPosition;
		blockerTargetStartPos = this.blockerTarget.transform.localPosition; 
		
	}

	private void OnDisable() {
		if (this.animationStageStartseq != null)
			HOTween.Kill(this.animationStageStartseq);
	}
	
	public void Init() {
		this.transform.localPosition = new Vector3(0f, 1f, 0f);
		
		this.stageText.transform.localPosition			= stageTextStartPos;
		this.targetText.transform.localPosition			= targetTextStartPos;
		this.stageBestScoreText.transform.localPosition		= stageBestScoreTextStartPos;
		this.episode.transform.localPosition			= episodeStartPos;
		this.blockerTarget.transform.localPosition		= blockerTargetStartPos;
		this.blockerTarget.SetActive(false);
		this.stageText.gameObject.SetActive(false);
		this.targetText.gameObject.SetActive(false);
		this.stageBestScoreText.gameObject.SetActive(false);
		this.episode.SetActive(false);
		
		
		// Built only on the first Init, because icons stays null until then. Each slot needs
		// children named Icon, Icon/State and Text, or Find returns null and the GetComponent call
		// on it throws.
		if (this.icons == null) {
			var count = this.objBlockers.Length;
			
			this.icons	= new tk2dSprite[count];
			
			this.states	= new tk2dSprite[count];
			
			this.texts	= new tk2dTextMesh[count];
			

			for (var i = 0;i < count;++i) {
				this.icons[i]		= this.objBlockers[i].transform.Find("Icon").GetComponent<tk2dSprite>();
				this.states[i]		= this.objBlockers[i].transform.Find("Icon/State").GetComponent<tk2dSprite>();
				this.texts[i]		= this.objBlockers[i].transform.Find("Text").GetComponent<tk2dTextMesh>();
			}
		}
	}
	
	public void Set(string _targetText, int stageNum) {
		stageText.scale = new Vector3(1.2f, 1.2f, 1f);
		stageText.text = string.Format ("Stage {0}", stageNum);
		targetText.text = _targetText;
		
		
		stageText.Commit();
		targetText.Commit();
		
		this.targetText.gameObject.SetActive(true);
		this.stageText.gameObject.SetActive(true);
		
		
		
		ShowAnimation();
	}
	
	private void ResetGoalUI() {
		for (var i = 0;i < objBlockers.Length;i++) {
			objBlockers[i].SetActive(false);
		}
	}

	/// <summary>
	/// Lays out one goal slot per key of blockerMission.blockers, in key order, plus a move
	/// counter. Init must already have built icons, states and texts, and there must be at least as
	/// many objBlockers as keys.
	/// </summary>
	private void ReArrangeGoalUI(BlockerMission blockerMission, int _touchLimit) {
		Debugger.Assert(blockerMission != null, "StartInfo.ReArrangeGoalUI : blockerMission is null");
		
		var blockers = blockerMission.blockers;
		var blockerTypes = blockers.Keys.ToArray();
		
		// Centres slots 2.6 apart on x = 0: 3 types give x0 = -2.6, so the slots sit at -2.6, 0
		// and 2.6.
		var x0 = -1.3f * blockers.Count + 1.3f;
		var repos = new Vector3(x0, 0, 0);
		
		
		this.touchLimit.text = string.Format("Move {0}", _touchLimit);
		this.touchLimit.Commit();
		
			if (blockerTypes.Length == 1) {
				this.touchLimit.transform.localPosition = new Vector3(-0.53f, -0.99f, -1f);
				repos = new Vector3(2.06f, 1.28f, 0);
			} else {
				this.touchLimit.transform.localPosition = new Vector3(touchLimit.GetComponent<Renderer>().bounds.size.x *0.5f, -0.99f, -1f);
			}
			for(var j = 0; j < blockerTypes.Length; j++)
			{
			objBlockers[j].SetActive(true);
			
			objBlockers[j].transform.localPosition = repos;
			repos.x += 2.6f;
			
			string[] icon;
			
			var blockType = blockerTypes[j];
			// Positive ids are looked up as plain blocks, zero and negative ones as layered
			// blocks; either lookup returns the icon name first and the optional state overlay
			// second.
			if (0 < blockType) {
				icon	= BlockControl.GetBlockSpriteName(blockType);
			}
			else {
				icon = LayeredBlockControl.GetSprite(blockType);
			}
			
			Debugger.Assert(icon[0] != (string.Empty), "BlockerMission.ReArrangeGoalUI- " + blockerTypes[j]);
			this.icons[j].spriteName = icon[0];
			
			//State 변경
			if (icon[1] != string.Empty)
			{
				this.states[j].gameObject.SetActive(true);
				this.states[j].spriteName = icon[1];
			}
			else
			{
				this.states[j].gameObject.SetActive(false);
			}
			
			
			this.texts[j].text = blockers[blockerTypes[j]][0].ToString();
			this.texts[j].Commit();
		}
	}
	
	/// <summary>
	/// Each tween lasts 0.5 s. The stage text slides to x = 0 at 0 s while the best score fades in,
	/// and the other three slide in at 0.7 s. The best score fades out at 2.4 s and the four slide
	/// to x = -13 at 2.5 s, ending at 3.0 s. The 0.3 s interval puts the completion message at 3.3
	/// s.
	/// </summary>
	private void ShowAnimation() {
		// Finishes tweens still running on these transforms so they jump to their end values
		// instead of fighting the new sequence.
		HOTween.Complete(this.episode.transform);
		HOTween.Complete(this.stageText.transform);
		HOTween.Complete(this.targetText.transform);
		HOTween.Complete(this.stageBestScoreText.transform);
		HOTween.Complete(this.blockerTarget.transform);
		
		
		this.animationStageStartseq = new Sequence(new SequenceParms()
			.OnComplete(() => Scene.SendMessage<PlaySceneHandler>("OnCompleteAnimationStageStart", null, SendMessageOptions.RequireReceiver))
		);
		
		this.animationStageStartseq.Insert(0f,    this.GetTweenerPosition(this.stageText.transform, 0f));
		
		this.animationStageStartseq.Insert(0.7f,  this.GetTweenerPosition(this.episode.transform, 0f));
		this.animationStageStartseq.Insert(0.7f,  this.GetTweenerPosition(this.targetText.transform, 0f));
		this.animationStageStartseq.Insert(0.7f,  this.GetTweenerPosition(this.blockerTarget.transform, 0f));
		
		// Alpha is set to zero first so the fade-in starts from invisible even after an earlier
		// run left the text opaque.
		var col = this.stageBestScoreText.color; col.a = 0f;
		this.stageBestScoreText.color = col;
		this.animationStageStartseq.Insert(0f, this.GetTweenerColor(this.stageBestScoreText, 1f));
		
		this.animationStageStartseq.Insert(2.5f,  this.GetTweenerPosition(this.episode.transform, -13f));
		this.animationStageStartseq.Insert(2.5f,  this.GetTweenerPosition(this.stageText.transform, -13f));
		this.animationStageStartseq.Insert(2.5f,  this.GetTweenerPosition(this.targetText.transform, -13f));
		this.animationStageStartseq.Insert(2.5f,  this.GetTweenerPosition(this.blockerTarget.transform, -13f));
		this.animationStageStartseq.Insert(2.4f, this.GetTweenerColor(this.stageBestScoreText, 0f));
		
		this.animationStageStartseq.AppendInterval(0.3f);
		this.animationStageStartseq.Play();
	}
	
	/// <summary>
	/// Tweens only x of localPosition over 0.5 s; y and z are read from the transform when the
	/// tweener is built.
	/// </summary>
	private Tweener GetTweenerPosition(Transform target, float posX) {
		Debugger.Assert(target != null, "StartInfo.GetTweenerPosition : target is null");
		var pos = target.localPosition; 
		pos.x = posX;
		
		return HOTween.To(target, 0.5f, new TweenParms()
		                              .Prop("localPosition", pos)
		                              );
	}
	
	
	private Tweener GetTweenerColor(tk2dTextMesh target, float colorAlpha) {
		Debugger.Assert(target != null, "StartInfo.GetTweenerColor : target is null");
		var col = target.color;
		return HOTween.To(target, 0.5f, new TweenParms()
		                              .Prop("color", new Color(col.r, col.g, col.b, colorAlpha))
		                              );
	}
}
