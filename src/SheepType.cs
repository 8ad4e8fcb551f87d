// 羊の種類（番号は図鑑の File No.）
public enum SheepType {
	NORMAL_SHEEP,
	CLONE_SHEEP,
	BLACK_SHEEP,
	GRAY_SHEEP,
	PINK_SHEEP,
	FEMALE_SHEEP,
	CHILD_SHEEP,
	BIG_SHEEP,
	MONSTER_SHEEP,
	NAKED_SHEEP,
	MECHA_SHEEP,
	SPEED_SHEEP,
	SPHERE_SHEEP,
	TALL_SHEEP,
	STEALTH_SHEEP,
	SSR_SHEEP,
	CLOUD_SHEEP,
}

// 図鑑での状態
public enum SheepCollection {
	NOT_SEEN,	// まだ出現していない
	SEEN,	// 出現したがゲットしていない
	COLLECTED,	// ゲットした
}

// 羊ダイアログの状態
public enum SheepDialogType {
	NEW_GET,	// 新しくゲットした
	CHECK,	// 図鑑から見ている
	CLOSED,	// 閉じている
}
