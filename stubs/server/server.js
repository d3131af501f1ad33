// Stand-in for the game's Socket.IO server: users and sessions, coins and the daily bonus, the
// leaderboard, matchmaking and friends rooms, and the room play the clients relay through it
// (dice, tokens, turns and a turn timer, chat, leaving, winning, game over, resync). Everything is
// kept in memory. Port from PORT, bound to 127.0.0.1 only. MAINTENANCE=1 reports maintenance.
'use strict';
const http = require('http');
const crypto = require('crypto');
const { Server } = require('socket.io');

const PORT = Number(process.env.PORT || 3000);
const TURN_SECONDS = Number(process.env.TURN_SECONDS || 25);
const UNDER_MAINTENANCE = process.env.MAINTENANCE === '1';
const NEW_USER_COINS = 1000;
const DAILY_BONUS_COINS = 500;
const DAY_MS = 24 * 60 * 60 * 1000;
const STATUS = { PLAYING: 0, WIN: 1, LEFT: 2, TIMEOUT: 3 };

const users = new Map();       // user_id -> user
const sessions = new Map();    // token -> user_id
const friendRooms = new Map(); // room code -> { coin, size, creator }
const rooms = new Map();       // room_id -> room
let queue = [];                // { socket, user_id, coin, size }

// The client sends most payloads as JSON text; plain strings (ids, tokens) stay as they are.
function parse(data) {
  if (typeof data === 'string' && /^\s*[{[]/.test(data)) {
    try { return JSON.parse(data); } catch (e) { return data; }
  }
  return data;
}

function newId(bytes) {
  return crypto.randomBytes(bytes).toString('hex');
}

function userData(user) {
  return {
    user_id: user.user_id,
    user_name: user.user_name,
    user_coin: user.user_coin,
    is_daily_bonus: Date.now() - user.last_bonus >= DAY_MS,
    numofcoin_bonus: DAILY_BONUS_COINS,
    numof_win: user.numof_win,
    numof_lose: user.numof_lose,
    user_level: user.user_level,
    under_maintenance: UNDER_MAINTENANCE
  };
}

function startRoom(entries, coin, size) {
  const room = { room_id: newId(8), coin, size, turn: 0, timer: null, players: [] };
  entries.forEach((entry, peer) => {
    const user = users.get(entry.user_id);
    user.user_coin -= coin;
    room.players.push({ peer, user_id: entry.user_id, user_name: user.user_name, socket: entry.socket,
      status: STATUS.PLAYING, rank: 0, tokens: [-1, -1, -1, -1], timeouts: 0 });
  });
  rooms.set(room.room_id, room);
  const start = {
    room_id: room.room_id,
    room_coin: coin,
    userdata: room.players.map(p => {
      const user = users.get(p.user_id);
      return { user_id: user.user_id, user_name: user.user_name, numof_win: user.numof_win, numof_lose: user.numof_lose,
        user_level: user.user_level, user_coin: user.user_coin, login_type: user.login_type };
    })
  };
  room.players.forEach(p => p.socket.emit('game_start', start));
  restartTimer(room);
}

function nextPlaying(room, from) {
  for (let i = 1; i <= room.size; i++) {
    const peer = (from + i) % room.size;
    if (room.players[peer].status === STATUS.PLAYING) return peer;
  }
  return from;
}

function changeTurn(room, from) {
  room.turn = nextPlaying(room, from);
  io.to(room.room_id).emit('turn_changed', room.turn);
  restartTimer(room);
}

function restartTimer(room) {
  clearTimeout(room.timer);
  room.timer = setTimeout(() => turnTimedOut(room), TURN_SECONDS * 1000);
}

function turnTimedOut(room) {
  const player = room.players[room.turn];
  player.timeouts++;
  io.to(room.room_id).emit('user_timeout_counter', { peer_id: player.peer, numoftimeout: player.timeouts });
  if (player.timeouts >= 3) {
    player.status = STATUS.TIMEOUT;
    io.to(room.room_id).emit('user_timeout', player.peer);
    if (gameOverIfDone(room)) return;
  }
  changeTurn(room, room.turn);
}

// When one player or none is still playing: rank the rest, pay out, and tell everyone.
function gameOverIfDone(room) {
  const playing = room.players.filter(p => p.status === STATUS.PLAYING);
  if (playing.length > 1) return false;
  clearTimeout(room.timer);
  rooms.delete(room.room_id);
  const winners = room.players.filter(p => p.status === STATUS.WIN).sort((a, b) => a.rank - b.rank);
  const out = room.players.filter(p => p.status === STATUS.LEFT || p.status === STATUS.TIMEOUT);
  const ranked = winners.concat(playing, out);
  const prizes = room.size === 2 ? [2 * room.coin] : [3 * room.coin, room.coin];
  const result = ranked.map((p, i) => {
    const user = users.get(p.user_id);
    const winning = i < winners.length + playing.length ? prizes[i] || 0 : 0; // who left or timed out wins nothing
    user.user_coin += winning;
    if (i === 0) user.numof_win++; else user.numof_lose++;
    return { user_name: p.user_name, user_id: p.user_id, winning_coin: winning, player_rank: i + 1, player_status: p.status };
  });
  io.to(room.room_id).emit('game_over', result);
  return true;
}

const httpServer = http.createServer();
const io = new Server(httpServer);

io.on('connection', socket => {
  const room = payload => rooms.get(payload.room_id);

  socket.on('add_user', data => {
    const p = parse(data);
    let user = users.get(p.user_id);
    if (!user) {
      user = { user_id: p.user_id, user_coin: NEW_USER_COINS, user_level: 1, numof_win: 0, numof_lose: 0, last_bonus: 0 };
      users.set(p.user_id, user);
    }
    Object.assign(user, { user_name: p.user_name, login_type: p.login_type });
    const token = newId(16);
    sessions.set(token, user.user_id);
    socket.emit('auth_token', token);
  });

  socket.on('get_userdata', token => {
    const user = users.get(sessions.get(token));
    if (user) socket.emit('user_data', userData(user));
    else socket.emit('session_expired');
  });

  socket.on('add_coin', data => {
    const p = parse(data);
    const user = users.get(p.user_id);
    if (!user) return;
    user.user_coin += Number(p.coin_value);
    if (Number(p.coin_flag) === 1) user.last_bonus = Date.now();
  });

  socket.on('leaderboard', () => {
    const rows = [...users.values()].sort((a, b) => b.user_coin - a.user_coin).map(u => ({
      user_name: u.user_name, user_id: u.user_id, numof_win: u.numof_win, numof_lose: u.numof_lose, user_coin: u.user_coin
    }));
    socket.emit('leaderboard', rows);
  });

  socket.on('request_join', data => {
    const p = parse(data);
    const coin = Number(p.room_coin_value), size = Number(p.room_players_size);
    queue = queue.filter(q => q.user_id !== p.user_id);
    queue.push({ socket, user_id: p.user_id, coin, size });
    const waiting = queue.filter(q => q.coin === coin && q.size === size);
    if (waiting.length >= size) {
      const entries = waiting.slice(0, size);
      queue = queue.filter(q => !entries.includes(q));
      startRoom(entries, coin, size);
    }
  });

  socket.on('remove_from_matchmaking', userId => {
    queue = queue.filter(q => q.user_id !== userId);
  });

  socket.on('friend_create_room', data => {
    const p = parse(data);
    if (users.get(p.user_id).user_coin < Number(p.room_coin_value)) {
      socket.emit('friend_error_response', 'Not enough coins for this room');
      return;
    }
    let code;
    do { code = String(crypto.randomInt(100000, 1000000)); } while (friendRooms.has(code));
    friendRooms.set(code, { coin: Number(p.room_coin_value), size: Number(p.room_players_size),
      creator: { socket, user_id: p.user_id } });
    socket.emit('friend_room_code', code);
  });

  socket.on('friend_join_room', data => {
    const p = parse(data);
    const friendRoom = friendRooms.get(String(p.room_code));
    if (!friendRoom || friendRoom.creator.user_id === p.user_id) {
      socket.emit('friend_error_response', 'Room not found, check the room code');
      return;
    }
    const entries = [friendRoom.creator, { socket, user_id: p.user_id }];
    if (entries.some(e => users.get(e.user_id).user_coin < friendRoom.coin)) {
      socket.emit('friend_error_response', 'Not enough coins for this room');
      return;
    }
    friendRooms.delete(String(p.room_code));
    startRoom(entries, friendRoom.coin, 2);
  });

  socket.on('friend_remove_join', userId => {
    for (const [code, friendRoom] of friendRooms) {
      if (friendRoom.creator.user_id === userId) friendRooms.delete(code);
    }
  });

  socket.on('disconnect', () => {
    queue = queue.filter(q => q.socket !== socket);
  });

  socket.on('subscribe_room', roomId => socket.join(roomId));

  socket.on('dice_send', data => {
    const p = parse(data), r = room(p);
    if (!r) return;
    restartTimer(r);
    socket.to(r.room_id).emit('dice_recieved', { peer_id: p.peer_id, dice_face: p.dice_face });
  });

  socket.on('token_send', data => {
    const p = parse(data), r = room(p);
    if (!r) return;
    r.players[p.peer_id].tokens[p.token_id] = Number(p.token_value);
    restartTimer(r);
    socket.to(r.room_id).emit('token_recieved', { peer_id: p.peer_id, token_id: p.token_id, token_value: p.token_value });
  });

  socket.on('token_reset', data => {
    const p = parse(data), r = room(p);
    if (r) r.players[p.peer_id].tokens[p.token_id] = Number(p.token_value);
  });

  socket.on('change_turn', data => {
    const p = parse(data), r = room(p);
    if (r) changeTurn(r, Number(p.peer_id));
  });

  socket.on('user_chat', data => {
    const p = parse(data), r = room(p);
    if (r) socket.to(r.room_id).emit('user_chat', { peer_id: p.peer_id, chat_text: p.chat_text });
  });

  socket.on('user_emoji_id', data => {
    const p = parse(data), r = room(p);
    if (r) socket.to(r.room_id).emit('user_emoji_id', { peer_id: p.peer_id, emoji_id: p.emoji_id });
  });

  socket.on('leave_room', data => {
    const p = parse(data), r = room(p);
    if (!r) return;
    r.players[p.peer_id].status = STATUS.LEFT;
    io.to(r.room_id).emit('leave_room', Number(p.peer_id));
    if (!gameOverIfDone(r) && r.turn === Number(p.peer_id)) changeTurn(r, r.turn);
  });

  socket.on('win_game', data => {
    const p = parse(data), r = room(p);
    if (!r) return;
    const player = r.players[p.peer_id];
    player.status = STATUS.WIN;
    player.rank = Number(p.player_rank);
    socket.to(r.room_id).emit('win_game', Number(p.peer_id));
    if (!gameOverIfDone(r) && r.turn === player.peer) changeTurn(r, r.turn);
  });

  socket.on('get_previous_room', data => {
    const p = parse(data), r = room(p);
    const player = r && r.players.find(x => x.user_id === p.user_id);
    if (!player) {
      socket.emit('room_not_found');
      return;
    }
    socket.join(r.room_id);
    socket.emit('previous_room_data', {
      room_id: r.room_id,
      room_players_size: r.size,
      current_turn: r.turn,
      userdata: r.players.map(x => ({ token_0: x.tokens[0], token_1: x.tokens[1], token_2: x.tokens[2], token_3: x.tokens[3],
        numoftimeout: x.timeouts, player_status: x.status }))
    });
  });
});

httpServer.listen(PORT, '127.0.0.1', () => console.log('game server stand-in listening on 127.0.0.1:' + PORT));
