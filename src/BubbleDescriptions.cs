/*
 * Builds a randomised store-style description for the selected game type by joining prewritten
 * paragraphs. GetDiscription reads the game type from ProjectSelector and passes the game name to
 * one of two builders. Both builders follow the same recipe: one tagline, one opening paragraph,
 * then one random entry from each of four section pools, with the pool order shuffled on each
 * call. Each chosen paragraph goes through string.Format, which puts the game name in place of
 * {0}, and gets three newlines in front of it. All text sits in static arrays that are only read
 * here, so results differ between calls only through UnityEngine.Random.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Has no instance state: every member is static, so callers use BubbleDescriptions.GetDiscription
/// without creating an object.
/// </summary>
public class BubbleDescriptions  {

	/// <summary>
	/// Tagline pool for the block-blast type, used as the first part. These lines have no {0}, so
	/// string.Format returns them unchanged.
	/// </summary>
	static string[] toy_blast_shorts = {"New Toy Boom Blast puzzle game with 900 splashy levels and sweet jelly jam",
		"Fun Match Two with 900 levels and exciting cookie crush mania time!",
		"900 levels of sugar rush, candy pop, sweet jolly action and fun!",
		"New candy game like never before, match two and make them splash and crush",
		"900 levels packed with sweet splashy jelly time, match two it all that",
		"New Match Two game with revolutionise game play and 900 Jelly Splashing levels!"};

	/// <summary>
	/// Opening-paragraph pool for the block-blast type, always placed second. An entry may use {0}
	/// more than once, and every occurrence gets the same game name. A literal brace added to these
	/// texts would have to be doubled, or string.Format throws a FormatException.
	/// </summary>
	static string[] toy_blast_start = {"{0} is a new Match 2 with sweet 900 levels, NO LIVES and many special surprises to keep you playing for long time!"+
	"\nunlike other match three games, {0} have mania gameplay that will require strategic thinking to solve the level puzzle and make the toy blast."+
	"\nyou will find it fun to play and pop the candy to bring down the toy blast and complete the level.\n",
	"in {0} you tap on 2 similar color candy to make them splash and collect blast toy to complete the 900 boom levels."+
		"\nwith special sweet jelly items and surprised you will be jolly when playing {0} forever with NO 5 LIVES system."+
		"\nget your candy ready for a new crush with bomb and missiles that will help you solve the level puzzle.\n",
	"Match two or three or more blocks of the same color with NO 5 LIFE SYSTEM to clear the level and collect the toys from where they stuck."+
		"\nBut be careful! It is not that easy to save all the toys while your moves are limited! "+
	"\nYou will solve puzzle to complete the level playing this super addictive game {0}. "+
	"\nNo more crushing candies, breaking diamonds, crunching cookies or farming. "+
	"\nBust the blocks and enjoy this colorful adventure!\n"};

	/// <summary>
	/// First of four block-blast section pools. The pools are shuffled as whole arrays, so this one
	/// can end up anywhere from third to sixth in the result, and one of its entries is picked.
	/// </summary>
	static string[] toy_blast_levels = {"{0} have 900 amazing levels to play with unique objective and gameplay, you will have to toy blast all the toys,"+
	"\ncollect all the wonderful sweet candies and cookies, clear the jelly lollipops and to be careful from the chocolate bonbon that can spread and block you,"+
	"\nthere is also sugar candy that will wrap around your favorite candies and turn them to sugar."+
	"\nwhat more can be asked from this excellent game that you must try!\n",
	"Prepare yourself for 900 jolly levels in {0}!, each level is unique and special with many different game types and objectives."+
	"\nyou will have to collect all the sweet cookies and swipe the jelly to make the toys fall down and toy blast to clear the level,"+
		"\nbut you will have to think hard and watch out from the chocolate and cotton candy that takeover your crush candies.\n",
	"{0} have endless content with 900 splash levels, each level specially designed with extra sweetness to be fun and challenging."+
	"\nin each level you will have to complete different objectives with special gameplay such as bringing all the toys down to toy blast."+
	"\nin others you will have to collect all the jelly and cookie and clear the cotton sugar candy that spread and take over your jam.\n"
	};

	/// <summary>
	/// Section pool for the block-blast type; shuffled with the other three and sampled once per
	/// description.
	/// </summary>
	static string[] toy_blast_how_to_play = {"How to play {0} :tap and make match two by matching 2 candy of the same gummy color, matching more then 5 will give you special cookie crush booster."+
	"\nno need to switch and splash just touch the screen and they will match and blast and new candy will fall down,"+
	"\nsome times boxes will fall down and they cannot be matched so you will have to match donuts near them to make them pop,"+
	"\nother obstacles like the chocolate and the cotton candy sugar and many more will be popped and clear once you make a match near them.\n",
	"{0} is easy to play just tap on two same candy and the will pop and new candy will fall down."+
	"\nto clear the ice, lock, chocolate and cotton sugar candy and other obstacles you will have to do a match near them,"+
	"\nsome of tem spread and take over your candy so you will have to be strategic to solve the level puzzle,"+
		"\nremember to use the boosters to clear hard to reach cookies.\n",
	"To play {0} all you need to do is match 2 gummy to make them pop and do a match two, when the toy blast new gummy will fall down,"+
	"\nyou will have to bring all the toys down to make a toy blast in some levels and in others you will have to collect the jelly and cookie to reach the goal,"+
	"\nto clear obstacles just make match two near them and they will pop and blast, make boom blast of 5 and more candy to get booster that will help you.\n"
	};

	/// <summary>
	/// Section pool for the block-blast type; with two entries, each has an even chance of being
	/// picked.
	/// </summary>
	static string[] toy_blast_boosters = {"{0} have wonderful sweet boosters to help you finish the level and clear a whole line to bring down the toy blast."+
	"\nmake match two of 5 to get star shooting rockets that will clear a whole line."+
	"\nmake match three of 7 to get bomb that will pop and blast all sugar donuts around it,"+
	"\nmake match two of 9 to get special rainbow color bottle remedy that will change random cake color on screen to gummy color.\nmake more then 11 to create the cookie jam ball that send splashes to candy on screen and make them pop and blast, it will not toy blast."+
	"\nyou can also combine boosts to get a super lollipop boosts that clear all the jelly.\n",
	"{0} have wonderful sweet boosters that can reach hard to get places to bring down the toy blast.\nmake match two of 5 to get star shooting rockets that will clear a whole line of fruit jelly.\nmake match three of 7 to get gummy bomb that will pop and blast all the cotton candy sugar around it,\nmake match two of 9 to get special rainbow color bottle remedy filled with cookies that will change random cake color on screen to gummy color."+
	"\nmake match of more then 11 to create the jelly splash ball that send splashes to candy on screen and make them pop and blast, it will not toy blast."+
	"\nyou can also combine boosts to get a super sugar fruit boosts that clear all the gummy.\n"};

	/// <summary>
	/// Last block-blast section pool; its position in the list before shuffling has no effect on
	/// where it appears.
	/// </summary>
	static string[] toy_blast_features = {"{0} have many special features to unlock:\nrainbow brush will color boom all the candy in the area and change them to different gummy color."+
	"\nsugar hammer will crush and splash candy and donuts but it cant make toy blast.\nmagic witch saga star wand will cast a spell on a candy and make it crush and boom"+
	"\nchocolate bars and sugar cotton candy can spread and take over your gummy so make sure to make match two near them to make them toy blast.\n",
	"We made {0} very special with features to unlock:rainbow brush will splash and boom all the candy in the area and change them to different sugar rush color."+
	"\nsugar hammer will crush and splash candy and cookie but it cant make toy blast.\nmagic witch saga star wand will cast a spell on a gummy and make it crush and boom"+
	"\nchocolate bars and sugar cotton candy can spread and take over your gummy so make sure to make match two near them to make them toy blast.\n",
	"In {0} you will find special features to unlock:rainbow brush will blast boom all the candy in the area and change them to different sugar fruit color."+
	"\ncake hammer will crush and splash candy and gummy but it cant make toy blast."+
	"\nmagic witch saga star wand will cast a spell on a jelly jam and make it crush and boom"+
	"\nchocolate bars and sugar cotton candy can spread and take over your donuts so make sure to make match two near them to make them toy blast.\n"};

	/// <summary>
	/// Tagline pool for the bubble shooter type. None of its lines contain {0}, and Range(0,
	/// Length) gives each line equal odds because the upper bound is excluded.
	/// </summary>
	static string[] bubbles_shorts = {"New Bubble Blast Game, classic bubble shooter puzzle game","Pop bubbles by shooting balls to match 3 color at this bubbles shooter pop game",
		"Play bubble shooter and shoot to burst! Amazing levels and unique bubbles","Bubbles Shooter game with exciting new levels and design, just a pop ball fun",
		"The classic bubble shooter game with lots of levels and elements to bring fun",
		"Play Bubble Shooter the pop bubbles matching ball classic puzzle game",
		"bubble shooter game with lots of puzzle levels to keep you bursting bubbles","Shoot bubbles to match three or more bubbles to burst and advance levels",
		"Bubbles Shooter game is the most addictive bubble shooting game ever!","Can you handle the bubble shooter levels with ton of puzzles, popping & breaking",
		"New classic Shooting Bubble Buster game with many great levels","Pop bubbles in any weather with NEW kind of bubbles like never seen before!"};

	/// <summary>
	/// Opening-paragraph pool for the bubble shooter type, always placed second. Unlike the
	/// block-blast openings, these do not end in a newline; the three-newline separator still sets
	/// them apart.
	/// </summary>
	static string[] bubbles_first = {"{0} is a great new bubble shooter game, like the classic bubble shooter and arcade bubble shooter version every one loves."+
		"\nin {0} you will have many levels and unique features that make it better then the other bubble shooter game,"+
		"\nin {0} you dont just burst bubbles and finish the level, here you have very special levels design and unique ball mechanic"+
		"\nthat will keep you playing for long time",
		"{0} is a new and improved version of the classic bubble shooter game with many interesting puzzle levels that have never seen before."+
		"\nit is one of the best bubble shooter games on the store and it has many special balls to shoot and pop and many beautiful color and interesting design."+
		"\n{0} will keep you playing for long time because it is very fun for all ages from a game for kid,girl,boy to grown up people",
		"{0} is a free new buble shooter game with many great puzzle levels that you will have to clear and burst all the bubbles to pass."+
		"\nthis bubble shooter game have many features like the classic bubble shooter game and mutch more then just make a match all the time."+
		"\n{0} will keep you thinking and planning how to complete the interesting levels with mutch fun and addiction"};

	/// <summary>
	/// Bubble shooter section pool, shuffled with the other three and sampled once.
	/// </summary>
	static string[] bubbles_levels = {"{0} will keep you playing for long time with many unique levels,"+
		"\neach level is specially designed to be fun and strategic and better then before,"+
		"\nin each level you will have to figure out the bubble puzzle and how to pop all the balls.",
		"{0} have many interesting puzzle levels, you will have to clear all bubbles to finish the level,"+
		"\nsome balls are hard to reach and will keep you planning your moves in order to pop and burst all balls in the level",
		"Play {0} with lots of addicting levels that have many special balls that wont be easy to pop,"+
		"\nyou will have to think how to solve the bubble puzzle in order to blast and pop all the bubbles"+
		"\nan continue to the next great popping level"};

	/// <summary>
	/// Bubble shooter section pool for special ball types, sampled once per description.
	/// </summary>
	static string[] bubbles_features = {"{0} is specially designed with unique bubble balls to pop, such as:"+
		"\nSpike Ball - pop and burst every thing it touches and doest do a match of 3 bubbles"+
		"\nIce Ball - pop balls next to it and it will convert to their color"+
		"\nQuestion Ball - every time you shoot your bubble the color of the question ball will change"+
		"\nCloud Ball - make a match of at least 3 of the same color as the cloud ball next to it to make it pop"+
		"\nWood Ball - you will have to burst all the bubbles around it to make it fall down, this ball cannot be matched"+
		"\nand many more!!!",
		"We have created in {0} a special unique puzzle levels with special balls such as:"+
		"Spike Bubble - shoot a bubble next to it and if it doesn't match and pop then it will be burst by the spike"+
		"\nIce Ball - when you will pop you bubbles next to it, it will make it become like their color"+
		"\nQuestion Ball - this special bubble will change it color every turn so think hard and plane your moves"+
		"\nCloud Ball - to pop it you will have to make a connection of at least 3 of the same color next to it and burst them"+
		"\nWood Ball - cannot be match, can only be destroyed if you make it fall down to using the special boosts"+
		"\nand many more!!!",
		"{0} is not like all other plain bubble shooter game, {0} have special bubbles:"+
			"Spike Bubble - shoot at it and didn't make a match? The bubble will burst" +
		"\nIce Ball - change it color to the color of the bubbles that were popped next to it" +
		"\nQuestion Ball - will change it color every time you shoot a new bubble"+
		"\nCloud Ball - it will have to be a part of a bubble match in order for it to be popped" +
		"\nWood Ball - cannot be popped, only make it fall down or burst using the boosts"+
		"\nand many more!!!"};

	/// <summary>
	/// Bubble shooter section pool for controls, sampled once per description.
	/// </summary>
	static string[] bubbles_howtoplay = {"How to play {0} ? "+
		"Shoot bubbles by tapping the game board with your finger and choosing the direction you want the ball to be headed," +
		"\nyou can tap and hold your finger on the screen to see the dots aim that show where the ball will go to." +
		"\nwhen you shoot a bubble you can aim on the walls on the side of  the screen to make it bounce and change direction." +
		"\nshoot bubbles and make them hit similar color bubbles to make then pop and burst," +
		"\nin order to do that you will have to make a connection of atleast match 3 of the same color," +
		"\nmake a connection of more then 3 to charge up your boosts that will help you overcome difficult puzzle levels and reach bubbles that are behind obstacles",
		"{0} is similar to the old school classic and arcade bubble shooters, shoot bubbles at a matching color bubble and make a match of atleast 3 with the same color"
		+"\nto make them burst, every buble you burst will charge your boosts that you can then blast where ever you choose to in order to clear the levels and get rid of"+
		"\nhard to reach places, just tap the screen to shoot a bubble, tap and hold to see the aim direction.\nremmember you can bounce balls from the side of the screen"+
		"\nand hit bubbles you couldn't hit with a straight line",
		"{0} is played like a classic bubble shooter game. Tap and hold your finger on the game board to see the aim direction with beautiful dots in the same color of your bubble,"+
		"\nrelease your finger to make the bubble blast in the direction you chosen to, remember you can bounce bubbles from the side of the screen and make it change direction"+
			"\n to reach hard to get places that a straight line couldn't do, pop 3 or more balls from the same color next to it and clear the level, every bubble you pop will" +
			"\ncharge you boosts that will help you clear hard to reach bubbles and obstacles"};

	/// <summary>
	/// Bubble shooter section pool for boosts, sampled once per description.
	/// </summary>
	static string[] bubbles_boosts = {"{0} have many Unique Boosts the will help you complete each level:" +
		"\nSuper Ball - Burst every thing in its way" +
		"\nBomb Ball - Blast and Explode when it hit other bubbles" +
		"Super Aim - make the aiming dots longer and more precise to show you clearly where your ball will hit",
		"{0} is created with great boosts to pop and burst difficult bubbles:" +
		"\nSuper Ball - Shoot this bubble to pop all balls it touches in its path" +
		"\nBomb Ball - Pop and Burst all bubbles around it when it hit" +
		"Super Aim - special dots aim that show you where your ball will clearly hit even if it bounce from sides", 
		"in {0} you can gain and use special boosts:" +
		"\nSuper Ball - blast it in the direction you want to pop all bubbles and special bubble obstacles in the way" +
		"\nBomb Ball - can be bounced from the sides and pop every thing it touches" +
		"Super Aim - dots aim that show where the ball will hit accurately"};

	/// <summary>
	/// Returns string.Empty when the current type is neither BubbleShooter nor BlockBlast. It reads
	/// ProjectSelector.instance, so that singleton must exist before the call. A null gameName is
	/// formatted as an empty string in place of each {0}.
	/// </summary>
	public static string GetDiscription(string gameName)
	{
		string s = string.Empty;
		if (ProjectSelector.instance.CurrentGameType == ProjectSelector.GameType.BubbleShooter)
		{
			s = bubble_description (gameName);
		}
		if (ProjectSelector.instance.CurrentGameType == ProjectSelector.GameType.BlockBlast)
		{
			s = toy_blast_description (gameName);
		}
		return s;
	}

	/// <summary>
	/// Always produces six paragraphs: tagline, opening, then the four section topics in shuffled
	/// order. For example, with gameName "Jam Pop" the result is three newlines, a tagline, three
	/// newlines, an opening with every {0} turned into Jam Pop, and so on, eighteen separator
	/// newlines in all.
	/// </summary>
	static string toy_blast_description(string gameName)
	{
	List<string> parts = new List<string>();
		// Written fully qualified because the file also imports System, where a bare Random would
		// be ambiguous with System.Random. The integer overload excludes its upper bound, so the
		// index runs from 0 to Length-1 and stays inside the array.
		parts.Add (toy_blast_shorts[UnityEngine.Random.Range(0,toy_blast_shorts.Length)]);
		parts.Add (toy_blast_start[UnityEngine.Random.Range(0,toy_blast_start.Length)]);
		// The list holds references to the static arrays. The shuffle below only reorders the
		// list; it never changes the arrays themselves.
		List<string[]> sections = new List<string[]> ();
		sections.Add (toy_blast_levels);
		sections.Add (toy_blast_features);
		sections.Add (toy_blast_how_to_play);
		sections.Add (toy_blast_boosters);
		// Twenty random swaps mix the four pools, and when a equals b that step does nothing.
		// Example: a=0, b=3 turns levels, features, how-to, boosters into boosters, features,
		// how-to, levels. Every order can come out, so topic order varies from call to call.
		for (int i = 0; i < 20; i++) 
		{
			int a = UnityEngine.Random.Range (0, sections.Count);
			int b = UnityEngine.Random.Range (0, sections.Count);
			string[] tmp = sections [a];
			sections [a] = sections [b];
			sections [b] = tmp;
		}
		for (int i = 0; i < sections.Count; i++)
		{
			// One entry per pool, so each of the four topics appears exactly once in every result.
			int entry = UnityEngine.Random.Range (0, sections [i].Length);
			parts.Add (sections [i] [entry]);
		}
		string result = string.Empty;
		for (int i = 0; i < parts.Count; i++)
		{
			// The separator goes before each part, so the text starts with three newlines instead
			// of ending with them.
			result +=  ( "\n\n\n"+ string.Format(parts[i],gameName));
		}
		return result;
	}

	/// <summary>
	/// Follows the same steps as toy_blast_description but reads the bubble pools. The two methods
	/// share no code, so a change to one leaves the other as it was.
	/// </summary>
	static string bubble_description(string gameName)
	{
		List<string> parts = new List<string>();
		 parts.Add (bubbles_shorts[UnityEngine.Random.Range(0,bubbles_shorts.Length)]);
		parts.Add (bubbles_first [UnityEngine.Random.Range (0, bubbles_first.Length)]);
		List<string[]> sections = new List<string[]> ();
		sections.Add (bubbles_levels);
		sections.Add (bubbles_features);
		sections.Add (bubbles_howtoplay);
		sections.Add (bubbles_boosts);
		// Same twenty-swap shuffle as the block-blast builder, applied to the bubble section
		// pools.
		for (int i = 0; i < 20; i++) 
		{
			int a = UnityEngine.Random.Range (0, sections.Count);
			int b = UnityEngine.Random.Range (0, sections.Count);
			string[] tmp = sections [a];
			sections [a] = sections [b];
			sections [b] = tmp;
		}
		for (int i = 0; i < sections.Count; i++)
		{
			int entry = UnityEngine.Random.Range (0, sections [i].Length);
			parts.Add (sections [i] [entry]);
		}
		string result = string.Empty;
		for (int i = 0; i < parts.Count; i++)
		{
			// Formats each part with the same gameName, so every {0} across all six paragraphs
			// shows the same name.
			result +=  ( "\n\n\n"+ string.Format(parts[i],gameName));
		}
		return result;
	}

}
