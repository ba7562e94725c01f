// Stand-in for the game's server and CDN: the social pages (friends, invites, SNS link), the
// town notices and review, and the boss medal ranking with its reward lists.
namespace StubServer;

public sealed partial class Member
{
	public int Medal;
	public bool Reviewed;
	public readonly HashSet<long> Invited = new();
	public readonly HashSet<int> ReadNotices = new(), SNSLinks = new();
}

public sealed partial class Pages
{
	public const int NoSuchMember = 40001, FriendStateWrong = 40002, FriendFull = 40003, NoSuchNotice = 40004;
	const int PageSize = 10, MaxFriend = 30, MaxRanking = 100;
	public sealed record Notice(int No, string Title, DateTime RegDate, string Memo);
	public sealed record LoginNotice(string Contents, int Delay, int Count);
	/// <summary>The notice board, newest last; the operator adds notices.</summary>
	public readonly List<Notice> Notices = new();
	/// <summary>The operator's other notices: the town's rolling line, the image shown after login, a line played at login (null: none).</summary>
	public string WeekNotice = "", NoticeImage = "";
	public LoginNotice Flash;
	sealed record NoticeFile(List<Notice> Board, string Week, string Image, LoginNotice Login);

	/// <summary>The operator's notices from a JSON file (NoticeFile's shape), when there is one.</summary>
	public void LoadNotices(string file)
	{
		if (!File.Exists(file)) return;
		var f = System.Text.Json.JsonSerializer.Deserialize<NoticeFile>(File.ReadAllText(file));
		Notices.AddRange(f.Board ?? new());
		(WeekNotice, NoticeImage, Flash) = (f.Week ?? "", f.Image ?? "", f.Login);
	}
	/// <summary>The server's medal rewards: PresentTable rows given at a medal count, and by rank range (End 0 = open).</summary>
	public static readonly (int Medal, int Present, int Count)[] MedalRewards = { (10, 11, 1), (30, 14, 1), (50, 13, 1) };
	public static readonly (int Start, int End, int Present, int Count)[] RankRewards = { (1, 1, 13, 5), (2, 10, 13, 2), (11, 0, 11, 1) };

	partial void SocialPages()
	{
		Map["Social/SearchFriend.php"] = (m, r) => {
			// the field takes a nickname or a member number (the one My info shows)
			string nick = S(r, "NickName");
			var found = Members.Values.Where(o => o != m && nick.Length > 0 && (o.NickName.Contains(nick, StringComparison.OrdinalIgnoreCase) || o.No.ToString() == nick)).OrderBy(o => o.NickName);
			if (!found.Any()) throw new PageError(NoSuchMember, "No player found: " + nick);
			return Paged(r, found, o => m.Friends.GetValueOrDefault(o.No) is "A" or "R" ? m.Friends[o.No] : "N");
		};
		Map["Social/FriendList_Request.php"] = (m, r) => Paged(r, Related(m, "R"), o => "R");
		Map["Social/FriendList_Reply.php"] = (m, r) => Paged(r, Related(m, "Q"), o => "N");
		Map["Social/FriendRequest.php"] = (m, r) => {
			var o = Other(m, r, "RequestMemberNo");
			string s = m.Friends.GetValueOrDefault(o.No);
			if (s is "A" or "R") throw new PageError(FriendStateWrong, "already friend or asked: " + o.No);
			if (s == "Q") Link(m, o, "A", "A");		// they asked first: both are friends now
			else Link(m, o, "R", "Q");
			return new() { ["RequestMemberNo"] = o.No };
		};
		FriendPage("Agree", "Q", "A", "A");
		FriendPage("Deny", "Q", null, null);
		FriendPage("Cancel", "R", null, null);
		FriendPage("Remove", "A", null, null);
		Map["Social/RecommendFriend.php"] = (m, r) => new() {
			["FriendList"] = Members.Values.Where(o => o != m && !m.Friends.ContainsKey(o.No) && Friends(o) < MaxFriend)
				.OrderBy(o => Math.Abs(o.Level - m.Level)).ThenByDescending(o => o.LastLogin).Take(PageSize).Select(o => (object)o.FriendRow("N")).ToList(),
		};
		Map["Social/MobageInvite.php"] = (m, r) => {
			foreach (object id in r.GetValueOrDefault("InviteList") as List<object> ?? new()) if (id is long or double) m.Invited.Add(Convert.ToInt64(id));
			return new();
		};
		Map["Social/MobageInviteCount.php"] = (m, r) => new() { ["TotalCount"] = m.Invited.Count };
		Map["Social/SNSLink.php"] = (m, r) => {
			m.SNSLinks.Add((int)L(r, "SNSType"));
			return new();
		};
		Map["Town/TownNoticeList.php"] = (m, r) => new() {
			["NoticeList"] = Notices.AsEnumerable().Reverse().Select(n => (object)new Dictionary<string, object> {
				["No"] = n.No, ["Title"] = n.Title, ["RegDate"] = n.RegDate.ToString("yyyy-MM-dd"), ["Read"] = m.ReadNotices.Contains(n.No) ? 1 : 0,
			}).ToList(),
		};
		Map["Town/TownNoticeView.php"] = (m, r) => {
			var n = Notices.FirstOrDefault(x => x.No == L(r, "No")) ?? throw new PageError(NoSuchNotice, "no such notice: " + L(r, "No"));
			m.ReadNotices.Add(n.No);
			return new() { ["No"] = n.No, ["Memo"] = n.Memo };
		};
		Map["Town/Reviewer.php"] = (m, r) => {
			m.Reviewed = true;
			return new();
		};
		Map["Medal/GetMedalRank.php"] = (m, r) => new() {
			["Ranking"] = Members.Values.Where(o => o.Medal > 0).OrderByDescending(o => o.Medal).ThenBy(o => o.No).Take(MaxRanking).Select(o => (object)new Dictionary<string, object> {
				["MemberNo"] = o.No, ["Rank"] = MedalRank(o), ["Medal"] = o.Medal, ["Level"] = o.Level, ["NickName"] = o.NickName, ["HeroIndex"] = o.Hero?.CardIndex ?? 0,
			}).ToList(),
		};
		Map["Medal/GetMedalRewardList.php"] = (m, r) => new() {
			["MedalReward"] = MedalRewards.Select(x => (object)new Dictionary<string, object> { ["RequireMedal"] = x.Medal, ["ItemIndex"] = x.Present, ["ItemCount"] = x.Count }).ToList(),
		};
		Map["Medal/GetRankRewardList.php"] = (m, r) => new() {
			["RankReward"] = RankRewards.Select(x => (object)new Dictionary<string, object> {
				["RewardStart"] = x.Start, ["RewardEnd"] = x.End, ["ItemIndex"] = x.Present, ["ItemCount"] = x.Count,
			}).ToList(),
		};
	}

	/// <summary>Rank among all members by medals (ties share a rank); 0 without medals.</summary>
	public int MedalRank(Member m) => m.Medal > 0 ? 1 + Members.Values.Count(o => o.Medal > m.Medal) : 0;

	/// <summary>Social/Friend&lt;name&gt;.php: the other member (key &lt;name&gt;MemberNo) must stand in state `expect`; both sides then become mine/theirs (null: no relation).</summary>
	void FriendPage(string name, string expect, string mine, string theirs) => Map["Social/Friend" + name + ".php"] = (m, r) => {
		var o = Other(m, r, name + "MemberNo");
		if (m.Friends.GetValueOrDefault(o.No) != expect) throw new PageError(FriendStateWrong, $"{name}: not in state {expect}: {o.No}");
		Link(m, o, mine, theirs);
		return new() { [name + "MemberNo"] = o.No };
	};

	Member Other(Member m, Dictionary<string, object> r, string key)
	{
		long no = L(r, key);
		return no != m.No && Members.TryGetValue(no, out var o) ? o : throw new PageError(NoSuchMember, "no such member: " + no);
	}

	static int Friends(Member m) => m.Friends.Values.Count(s => s == "A");

	static void Link(Member m, Member o, string mine, string theirs)
	{
		if (mine == "A" && (Friends(m) >= MaxFriend || Friends(o) >= MaxFriend)) throw new PageError(FriendFull, "friend list full");
		if (mine == null) {
			m.Friends.Remove(o.No);
			o.Friends.Remove(m.No);
		} else {
			m.Friends[o.No] = mine;
			o.Friends[m.No] = theirs;
		}
	}

	IEnumerable<Member> Related(Member m, string state) => m.Friends.Where(f => f.Value == state && Members.ContainsKey(f.Key)).Select(f => Members[f.Key]);

	static Dictionary<string, object> Paged(Dictionary<string, object> r, IEnumerable<Member> list, Func<Member, string> status)
	{
		var all = list.ToList();
		int page = (int)Math.Max(1, L(r, "PageNo"));
		return new() {
			["FriendCount"] = all.Count, ["PageNo"] = page, ["NextPage"] = page * PageSize < all.Count ? 1 : 0,
			["FriendList"] = all.Skip((page - 1) * PageSize).Take(PageSize).Select(o => (object)o.FriendRow(status(o))).ToList(),
		};
	}
}
