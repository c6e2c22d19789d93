using UnityEngine;
using Xunit;

public class EffectsTests
{
	// An effect object as the battle shows it, left inactive so the test can set its fields first.
	static T NewEffect<T>(Character target, Character caster) where T : MonoBehaviour
	{
		var go = new GameObject("Effect");
		go.SetActive(false);
		go.AddComponent<UISprite>();
		go.AddComponent<UISpriteAnimation>().frameCount = 12;
		var effect = go.AddComponent<Effect>();
		effect.target = target;
		effect.caster = caster;
		return go.AddComponent<T>();
	}

	[Fact]
	public void TheCarapaceFollowsItsTargetHidesWhileItIsFearedAndLoopsUntilItMayBeDestroyed()
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		var target = new GameObject("Knight").AddComponent<Character>();
		target.transform.position = new Vector3(100, 50);
		var carapace = NewEffect<RenewingCarapace_CustomAnimationEffect>(target, null);
		var effect = carapace.GetComponent<Effect>();
		effect.offset = new Vector3(0, 10);
		var sprite = carapace.GetComponent<UISprite>();
		carapace.gameObject.SetActive(true);
		target.transform.position = new Vector3(200, 50);
		target.isFeared = true;
		Engine.Step();
		Assert.Equal(new Vector3(200, 60), carapace.transform.position);
		Assert.False(sprite.enabled);
		target.isFeared = false;
		Engine.Step();
		Assert.True(sprite.enabled);

		int highest = 0;
		for (int i = 0; i < 120; i++, Engine.Step())
			highest = Mathf.Max(highest, int.Parse(sprite.spriteName));
		Assert.Equal(carapace.loopEnd + 1, highest);
		effect.MarkedAsCanDestroy = true;
		for (int i = 0; i < 60; i++, Engine.Step())
			highest = Mathf.Max(highest, int.Parse(sprite.spriteName));
		Assert.Equal(12, highest);
	}

	[Fact]
	public void TheShadowChainPlaysOneSlicePerDealtStrikeThenLetsGoOfTheSkill()
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		var target = new GameObject("Goblin").AddComponent<Character>();
		target.maxHP = target.hpTarget = 30;
		var caster = new GameObject("Ninja").AddComponent<Character>();
		var skill = caster.SelectedSkill = caster.gameObject.AddComponent<Skill>();
		skill.level = 1;
		skill.childskills.Add(new ChildSkill { skill = SkillsEnum.ExtraAttack, skillLevelValues = { 2f } });
		var chain = NewEffect<ShadowChain_CustomAnimationEffect>(target, caster);
		var anim = chain.GetComponent<UISpriteAnimation>();
		anim.framesPerSecond = 20;
		anim.namePrefix = "chain";
		var sprite = chain.GetComponent<UISprite>();
		chain.gameObject.SetActive(true);
		Engine.Step();
		Assert.Equal(0f, sprite.alpha);

		for (int strike = 0; strike < 3; strike++)
		{
			skill.StartCoroutine(skill.Strike(target, 5));
			Engine.Advance(0.3f);
			Assert.Equal(1f, sprite.alpha);
			Assert.InRange(anim.CurrentFrame, 4 * strike, 4 * strike + 3);
			Engine.Advance(0.3f);
			Assert.Equal(0f, sprite.alpha);
		}
		string shown = sprite.spriteName;
		skill.StartCoroutine(skill.Strike(target, 5));
		Engine.Advance(0.5f);
		Assert.True(chain == null);
		Assert.Equal(10, target.hpTarget);
		Assert.Equal(10, target.HP);
		Assert.Equal(shown, sprite.spriteName);
		Assert.Equal(0f, sprite.alpha);
	}

	[Fact]
	public void SubsurfaceHazardsSinkTheTableChairsAndPartyUntilTheBattleEnds()
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		var scene = ScreenHelper.Instance.GetScreen<SubsurfaceHazards_Helper>("Panel-Scene");
		var moved = new[] { scene.TableHelper.Transform, GameManager.Instance.chairs[2].transform, GameManager.Instance.players[0].transform, GameManager.Instance.players[1].transform };
		GameManager.Instance.EnableAvailableChairs(true);
		MasterManager.Instance.IsInBattleMode = true;
		var hazards = NewEffect<SubsurfaceHazards_CustomAnimationEffect>(null, null);
		hazards.gameObject.SetActive(true);
		Engine.Advance(4f);
		Assert.All(moved, X => Assert.Equal(new Vector3(0, -5), X.localPosition));

		MasterManager.Instance.IsInBattleMode = false;
		Engine.Advance(2.5f);
		Assert.All(moved, X => Assert.Equal(Vector3.zero, X.localPosition));
		Engine.Advance(3f);
		Assert.True(hazards == null);
	}

	// A monster of the battle the undying effect raises, 1.5 s after the battle brings it back.
	static MonsterCharacter Raise(bool dead)
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		var monsters = GameManager.Instance.monsterManager;
		var slot = new GameObject("Slot");
		slot.transform.position = new Vector3(-120, 40);
		monsters.monsterSlots.Add(slot.transform);
		var monster = new GameObject("Skeleton").AddComponent<MonsterCharacter>();
		monster.gameObject.AddComponent<BoxCollider>();
		var body = NGUITools.AddChild(monster.gameObject).AddComponent<UISprite>();
		body.width = 60;
		body.height = 80;
		monster.maxHP = 20;
		monster.hpTarget = dead ? 0 : 7;
		monster.isDead = dead;
		monster.spriteName = "skeleton";
		monsters.monsters.Add(monster);

		var undying = NewEffect<Undying_CustomAnimationEffect>(null, monster);
		var rise = NGUITools.AddChild(undying.gameObject).AddComponent<Undying_Rise>();
		var copy = NGUITools.AddChild(rise.gameObject);
		var copySprite = copy.AddComponent<UISprite>();
		copySprite.height = 80;
		MainScene.SetField(rise, "_go", copy);
		MainScene.SetField(rise, "_sprite", copySprite);
		MainScene.SetField(undying, "_riseAnimation", rise);
		undying.gameObject.SetActive(true);
		Engine.Step();
		BattleManager.Instance.OnResurrectCharacter(monster);
		Engine.Advance(0.5f);
		Assert.False(body.enabled);
		Assert.True(copySprite.enabled);
		Assert.Equal("skeleton-idle-1", copySprite.spriteName);
		Assert.Equal(new Vector3(-120, 40), rise.transform.position);
		Assert.InRange(copySprite.fillAmount, 0.3f, 0.7f);
		Engine.Advance(1f);
		Assert.True(body.enabled);
		Assert.False(copySprite.enabled);
		return monster;
	}

	[Fact]
	public void TheUndyingRiseResurrectsADeadCharacterAndOnlyShowsALivingOne()
	{
		var dead = Raise(true);
		Assert.False(dead.isDead);
		Assert.Equal(20, dead.hpTarget);
		Assert.Equal(new Vector3(60, 80), dead.GetComponent<BoxCollider>().size);
		var living = Raise(false);
		Assert.Equal(7, living.hpTarget);
		Assert.Equal(Vector3.zero, living.GetComponent<BoxCollider>().size);
	}
}
