#!/usr/bin/env python3
# Stand-in for the game's content server files: writes the whole www/ tree that server.py serves
# (catalogue JSON, palettes, contact files, clear data, daily-bonus sheet, stand-in asset bundles)
# from the small table below. Python 3, stdlib only. server.py calls build(www_dir) at start.
#
# URLs (path only; the host is replaced by NURIE_SERVER). B = /game/unity/nurieApp,
# D = dev and release (StatusManager.ServerDir), N = picture number, G = gallery number,
# T = normal|special|premium|collaboration. Files without an extension are stand-in bundles
# (text format at the top of stubs/UnityEngine/Core/Assets.cs).
#   B/D/json/gallery_json.txt                 galleries        NurieJsonLoadManager
#   B/D/json/nurie_json.txt                   pictures         NurieJsonLoadManager
#   B/D/json/dailyBonusSheet_json.txt         bonus sheets     DailyBonus/DailyBonusManager
#   B/D/json/game/nurie/nuriePuzzleColor{N}.txt    palette, "r,g,b" a line, no final newline  SetNurieManager
#   B/D/json/game/nurie/nurieBlockPartsInfo{N}.txt contact rows "k:a/b/c", final newline     BlockPartsManager
#     (picture OTHER_ENDINGS the other way round: the palette ends with a newline, the contact not)
#   B/D/nurieClearText/nurieClearData{N}.txt  a cleared colouring "c1,c2,..."  NurieManager (debug restore)
#   B/D/Android/game/nurie{N}                 bundle: prefab nurie{N}Go (+ parts sprites, contact text)  LoadAssetBundleManager
#   B/D/Android/selectstage/wakuimage/nurie{N}_waku          sprite nurie{N}_waku          SelectNurieClass
#   B/D/Android/selectstage/nuriename/jp/textnuriename{N}    sprite textnuriename{N}       SelectNurieClass
#   B/D/Android/selectstage/btngallery/T/jp/btngalleryT{G}_jp sprite btnGalleryT{G}_jp     SelectGalleryClass
#   B/D/selectstage/gallery{G}/nurie{k+(G-1)*10}_waku.png    a real PNG, normal galleries  BtnContent
#   B/D/Android/icon/nuriewaku136x136/nurie{N}_waku136x136 sprite nurie{N}_waku136x136  CanvasDailyBonus, CanvasDialogUpdateNurie
#   B/D/Android/game/gamenuriename/jp/textgamenuriename{N}_jp sprite textgamenuriename{N}_jp  BtnNameAndAdMovie
# time.php is answered by server.py itself.
import json
import os
import shutil
import struct
import zlib

# Galleries: (type, gallery number G, display order, name jp, name en, pictures).
# Pictures: (number N, price, grid columns, grid rows). Price 0 free, > 0 ink, -1 ad unlock.
# Special (daily bonus) pictures are numbered 1, 2, ... because DailyBonusManager unlocks
# nurie 1..floor(stamps/7)+1.
GALLERIES = [
    ("normal", 1, 1, "どうぶつ", "Animals", [(10001, 0, 2, 2), (10002, 3, 3, 2), (10003, -1, 2, 2), (10004, 0, 3, 2)]),
    ("normal", 2, 2, "おはな", "Flowers", [(10005, 0, 2, 2), (10006, 0, 10, 10)]),
    ("special", 1, 1, "デイリー ボーナス", "Daily Bonus", [(1, -1, 2, 2), (2, -1, 3, 2)]),
    ("premium", 1, 1, "プレミアム", "Premium", [(30001, 0, 2, 2), (30002, 0, 3, 2)]),
    ("premium", 2, 2, "ほうせき", "Jewels", [(30003, 0, 2, 2), (30004, 0, 2, 2), (30005, 0, 2, 2)]),
    ("collaboration", 1, 1, "コラボ", "Collaboration", [(40001, 0, 2, 2), (40002, 0, 3, 2)]),
]
# Daily bonus sheets of 7 stamps: "item:value". Ink values pick the ink icon prefab (1-based).
# Picture 1 is open from the start (stamp count rule), so the first sheet's 7th stamp gives 2.
DAILY_SHEETS = [
    ["ink:1", "ink:2", "gachaTicket:1", "ink:1", "ink:3", "gachaTicket:1", "nurie2:1"],
    ["ink:2", "gachaTicket:1", "ink:1", "ink:3", "gachaTicket:2", "ink:2", "nurie2:1"],
]
PALETTES = [
    [(235, 87, 87), (255, 199, 44), (90, 170, 240), (110, 200, 120)],
    [(250, 140, 180), (140, 110, 220), (80, 200, 200), (250, 160, 60)],
    [(200, 60, 60), (60, 120, 200), (240, 220, 90), (120, 180, 90)],
]
BG_COLORS = ("255,255,255,255", "250,240,220,255")
OTHER_ENDINGS = 10004
TYPES = ["normal", "special", "premium", "collaboration"]  # index = GalleryTypeNum
GALLERY_ID = {"normal": "id_g_", "special": "id_g_sp_", "premium": "id_g_premium_", "collaboration": "id_g_collaboration_"}
DIRS = ["dev", "release"]
CELL = 300      # size of one region of the picture grid
WAKU = 1000     # size of the picture frame nurie{N}_wakuBig


def grid(cols, rows):
    """Regions 1..K in rows from the top-left: (number, x, y, neighbour numbers)."""
    cells = []
    for i in range(cols * rows):
        c, r = i % cols, i // cols
        near = [(c + dc) + (r + dr) * cols + 1 for dc, dr in ((0, -1), (-1, 0), (1, 0), (0, 1))
                if 0 <= c + dc < cols and 0 <= r + dr < rows]
        cells.append((i + 1, (c - (cols - 1) / 2) * CELL, ((rows - 1) / 2 - r) * CELL, near))
    return cells


def clear_colouring(cols, rows):
    """Colour index per region; (c + 2r) % 3 never repeats across a shared edge."""
    colours = [(i % cols + 2 * (i // cols)) % 3 for i in range(cols * rows)]
    for n, _, _, near in grid(cols, rows):
        assert all(colours[n - 1] != colours[m - 1] for m in near)
    return colours


def bundle(name, sprites, texts=(), prefabs=()):
    out = ["@name " + name] + ["@sprite " + s for s in sprites]
    for kind, items in (("@text", texts), ("@prefab", prefabs)):
        for key, body in items:
            out += [kind + " " + key, body.rstrip("\n"), "@end"]
    return "\n".join(out) + "\n"


def nurie_prefab(n, cols, rows):
    """nurie{N}Go: BlockPartsRootGo/blockParts1..K, LineBlockPartsRootGo/lineBlockParts1..K, nurie{N}_wakuBig."""
    h = CELL / 2
    out = ["/nurie%dGo" % n, "  /BlockPartsRootGo @rect"]
    for k, x, y, _ in grid(cols, rows):
        path = "BlockPartsRootGo/blockParts%d" % k
        out += ["    /blockParts%d @pos=%g,%g @size=%d,%d" % (k, x, y, CELL, CELL),
                "      +UnityEngine.UI.Image", "      .sprite = sprite:nurie%d_blockParts%d" % (n, k),
                "      +BlockPartsClass", "      .BlockPartsNum = %d" % k, "      .ColorNum = -1",
                "      .Color = 1,1,1,1", "      .Image = child:" + path, "      .Rt = child:" + path,
                "      .MyRect = %g,%g,%d,%d" % (-h, -h, CELL, CELL)]
    out.append("  /LineBlockPartsRootGo @rect")
    for k, x, y, _ in grid(cols, rows):
        out += ["    /lineBlockParts%d @pos=%g,%g @size=%d,%d" % (k, x, y, CELL, CELL),
                "      +UnityEngine.UI.Image", "      .sprite = sprite:nurie%d_lineBlockParts%d" % (n, k)]
    out += ["  /nurie%d_wakuBig @size=%d,%d" % (n, WAKU, WAKU),
            "    +UnityEngine.UI.Image", "    .sprite = sprite:nurie%d_wakuBig" % n]
    return "\n".join(out)


def png(w, h, rgb):
    def chunk(tag, data):
        return struct.pack(">I", len(data)) + tag + data + struct.pack(">I", zlib.crc32(tag + data) & 0xFFFFFFFF)
    raw = b"".join(b"\x00" + bytes(rgb) * w for _ in range(h))
    return (b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", w, h, 8, 2, 0, 0, 0))
            + chunk(b"IDAT", zlib.compress(raw)) + chunk(b"IEND", b""))


def files():
    """Yields (path under www/, str or bytes)."""
    gallery_rows, question_rows, per_dir = [], [], []
    pic_index = 0
    for type_num, t in enumerate(TYPES):
        in_type = sorted((g for g in GALLERIES if g[0] == t), key=lambda g: g[2])
        for g_arr, (_, g, dsp, name_jp, name_en, pictures) in enumerate(in_type):
            gallery_rows.append([GALLERY_ID[t] + str(g), str(type_num), str(dsp), "gallery_%s%d" % (t, g),
                                 name_jp, name_en, name_en, "1", "0", "", "", "", "", "1"])
            sp = "btnGallery%s%d_jp" % (t, g)
            per_dir.append(("Android/selectstage/btngallery/%s/jp/%s" % (t, sp.lower()), bundle(sp.lower(), [sp])))
            for order, (n, price, cols, rows) in enumerate(pictures, 1):
                question_rows.append(["id%d" % n, "nurie%d" % n, str(type_num), str(g_arr), str(order),
                                      BG_COLORS[0], BG_COLORS[1], "%s%d" % (name_jp, order), "%s%d" % (name_en, order),
                                      "%s%d" % (name_en, order), "1", "0", "0", "0", str(price), "1"])
                palette = PALETTES[pic_index % len(PALETTES)]
                pic_index += 1
                contact = "".join("%d:%s\n" % (k, "/".join(map(str, near))) for k, _, _, near in grid(cols, rows))
                colours = "\n".join("%d,%d,%d" % c for c in palette)
                if n == OTHER_ENDINGS:
                    contact, colours = contact.rstrip("\n"), colours + "\n"
                per_dir += [
                    ("json/game/nurie/nuriePuzzleColor%d.txt" % n, colours),
                    ("json/game/nurie/nurieBlockPartsInfo%d.txt" % n, contact),
                    ("nurieClearText/nurieClearData%d.txt" % n, ",".join(map(str, clear_colouring(cols, rows)))),
                    ("Android/game/nurie%d" % n, bundle("nurie%d" % n,
                        ["nurie%d_%s%d" % (n, part, k) for part in ("blockParts", "lineBlockParts") for k in range(1, cols * rows + 1)]
                        + ["nurie%d_wakuBig" % n],
                        [("nurieBlockPartsInfo%d" % n, contact)], [("nurie%dGo" % n, nurie_prefab(n, cols, rows))])),
                    ("Android/selectstage/wakuimage/nurie%d_waku" % n, bundle("nurie%d_waku" % n, ["nurie%d_waku" % n])),
                    ("Android/selectstage/nuriename/jp/textnuriename%d" % n, bundle("textnuriename%d" % n, ["textnuriename%d" % n])),
                ]
                if t == "normal":
                    per_dir.append(("selectstage/gallery%d/nurie%d_waku.png" % (g, order + (g - 1) * 10), png(8, 8, palette[0])))
                per_dir += [
                    ("Android/icon/nuriewaku136x136/nurie%d_waku136x136" % n, bundle("nurie%d_waku136x136" % n, ["nurie%d_waku136x136" % n])),
                    ("Android/game/gamenuriename/jp/textgamenuriename%d_jp" % n, bundle("textgamenuriename%d_jp" % n, ["textgamenuriename%d_jp" % n])),
                ]
    sheets, day = [], 0
    for s, sheet in enumerate(DAILY_SHEETS, 1):
        rows = []
        for item in sheet:
            day += 1
            reward, value = item.split(":")
            rows.append(["id%d" % day, reward, str(s), "No.%d" % day, value, "", "", "1"])
        sheets.append(rows)
    per_dir += [
        ("json/gallery_json.txt", json.dumps({"version": "1", "gallery": gallery_rows}, ensure_ascii=False, indent=1)),
        ("json/nurie_json.txt", json.dumps({"version": "1", "question": question_rows}, ensure_ascii=False, indent=1)),
        ("json/dailyBonusSheet_json.txt", json.dumps({"version": "1", "bonusSheet": sheets}, ensure_ascii=False, indent=1)),
    ]
    for d in DIRS:
        for path, data in per_dir:
            yield "game/unity/nurieApp/%s/%s" % (d, path), data


def build(www_dir):
    """Rewrites www_dir/game/ from the table; returns the number of files written."""
    shutil.rmtree(os.path.join(www_dir, "game"), ignore_errors=True)
    count = 0
    for path, data in files():
        full = os.path.join(www_dir, path)
        os.makedirs(os.path.dirname(full), exist_ok=True)
        with open(full, "wb") as f:
            f.write(data if isinstance(data, bytes) else data.encode("utf-8"))
        count += 1
    return count


if __name__ == "__main__":
    print(build(os.path.join(os.path.dirname(os.path.abspath(__file__)), "www")), "files")
